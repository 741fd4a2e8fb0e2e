internal sealed partial class ExpressionNode2 : NamedFunction
{
	/// <summary>
	/// Term uses only term; Add and Subtract combine left with term.
	/// </summary>
	private ExpressionNode2.NodeKind kind;

	private ExpressionNode term;

	/// <summary>
	/// The part before the split point, left null for a Term node.
	/// </summary>
	private ExpressionNode2 left;

	public ExpressionNode2(string expression, string[] variables, NamedFunction parent)
		: base(expression, variables, parent)
	{
		expression = expression.Replace(ResourceStrings.GetString(1582503020), string.Empty);
		int splitIndex = -1;
		int depth = 0;
		// Scanning right to left splits at the last top-level + or binary -, so "a-b+c" gives left
		// "a-b" and term "c", which evaluates left to right. The loop stops before index 0, so a
		// leading sign is never a split point.
		for (int i = expression.Length - 1; i > 0; i--)
		{
			// A '-' directly after an operator, as in "2*-3", is unary and not split on.
			if ((expression[i] == '-' && !IsOperator(expression[i - 1])) || expression[i] == '+')
			{
				if (depth == 0)
				{
					splitIndex = i;
					break;
				}
			}
			// Scanning backwards, ')' opens a nesting level and '(' closes it, so operators inside
			// parentheses are skipped.
			if (expression[i] == ')')
			{
				depth++;
			}
			else if (expression[i] == '(')
			{
				depth--;
			}
		}
		if (splitIndex > 0)
		{
			string leftText = expression.Substring(0, splitIndex);
			string rightText = expression.Substring(splitIndex + 1);
			char op = expression[splitIndex];
			SetTerm(new ExpressionNode(rightText, variables, this));
			SetLeft(new ExpressionNode2(leftText, variables, this));
			if (op == '-')
			{
				SetKind(ExpressionNode2.NodeKind.Subtract);
			}
			else
			{
				SetKind(ExpressionNode2.NodeKind.Add);
			}
		}
		else
		{
			SetKind(ExpressionNode2.NodeKind.Term);
			SetTerm(new ExpressionNode(expression, variables, this));
		}
	}

	/// <summary>
	/// Mirrors the constructor's split without building nodes; only the leftmost term receives
	/// unknowns, while right-hand terms are checked with null.
	/// </summary>
	public static bool Matches(string expression, string[] variables, System.Collections.Generic.List<string> unknowns)
	{
		expression = expression.Replace(ResourceStrings.GetString(1582503020), string.Empty);
		int splitIndex = -1;
		int depth = 0;
		for (int i = expression.Length - 1; i > 0; i--)
		{
			if ((expression[i] == '-' && !IsOperator(expression[i - 1])) || expression[i] == '+')
			{
				if (depth == 0)
				{
					splitIndex = i;
					break;
				}
			}
			if (expression[i] == ')')
			{
				depth++;
			}
			else if (expression[i] == '(')
			{
				depth--;
			}
		}
		if (splitIndex > 0)
		{
			string leftText = expression.Substring(0, splitIndex);
			return ExpressionNode.CanEvaluate(expression.Substring(splitIndex + 1), variables, null) && Matches(leftText, variables, unknowns);
		}
		return ExpressionNode.CanEvaluate(expression, variables, unknowns);
	}

	private static bool IsOperator(char c)
	{
		if (c != '-' && c != '+' && c != '*' && c != '/')
		{
			return c == '^';
		}
		return true;
	}

	public ExpressionNode2.NodeKind GetKind()
	{
		return kind;
	}

	public void SetKind(ExpressionNode2.NodeKind value)
	{
		kind = value;
	}

	public ExpressionNode GetTerm()
	{
		return term;
	}

	public void SetTerm(ExpressionNode value)
	{
		term = value;
	}

	public ExpressionNode2 GetLeft()
	{
		return left;
	}

	public void SetLeft(ExpressionNode2 value)
	{
		left = value;
	}

	/// <summary>
	/// Recursion runs down the left chain. With a=5, b=2, c=1, "a-b+c" gives Add(Subtract(5, 2), 1)
	/// = 4.
	/// </summary>
	public override double Evaluate(double[] values)
	{
		if (GetKind() == ExpressionNode2.NodeKind.Subtract)
		{
			return GetLeft().Evaluate(values) - GetTerm().Evaluate(values);
		}
		if (GetKind() == ExpressionNode2.NodeKind.Add)
		{
			return GetLeft().Evaluate(values) + GetTerm().Evaluate(values);
		}
		return GetTerm().Evaluate(values);
	}
}
