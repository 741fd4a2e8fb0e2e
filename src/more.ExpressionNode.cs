using System.Linq;

internal sealed class ExpressionNode : ParameterizedFunction
{
    public enum Operation
    {
        Multiplication,
        Division,
        Power,
        Modulus,
        Value
    }

    private Operation operation;

    private ExpressionNode left;

    private FactorNode right;

    public Operation GetOperation()
    {
        return operation;
    }

    public void SetOperation(Operation value)
    {
        operation = value;
    }

    public ExpressionNode GetLeft()
    {
        return left;
    }

    public void SetLeft(ExpressionNode value)
    {
        left = value;
    }

    public FactorNode GetRight()
    {
        return right;
    }

    public ExpressionNode(string formula, string[] variableNames, ParameterizedFunction parent)
        : base(formula, variableNames, parent)
    {
        SetName(formula);
        int operatorIndex = -1;
        int depth = 0;
        // The scan runs right to left and stops at the first *, /, ^ or % found outside
        // parentheses, so the rightmost top-level operator splits the formula and the chain groups
        // to the left. For example, "a/b*c" becomes (a/b)*c, and "2^3^2" becomes (2^3)^2 = 64.
        // Index 0 is never examined, so a leading operator is not treated as a split point.
        for (int i = formula.Length - 1; i > 0; i--)
        {
            if (formula[i] == '*' || formula[i] == '/' || formula[i] == '^' || formula[i] == '%')
            {
                if (depth == 0)
                {
                    operatorIndex = i;
                    break;
                }
            }
            // Because the scan walks backwards, a ')' opens a nested group and a '(' closes it. An
            // operator is split on only while depth is zero.
            if (formula[i] == ')')
            {
                depth++;
            }
            else if (formula[i] == '(')
            {
                depth--;
            }
        }
        // The left part is parsed again as an ExpressionNode, which lets the chain recurse. The
        // right part is always a single FactorNode.
        if (operatorIndex > 0)
        {
            char op = formula[operatorIndex];
            string leftText = formula.Substring(0, operatorIndex);
            string rightText = formula.Substring(operatorIndex + 1);
            SetRight(new(rightText, variableNames, this));
            SetLeft(new(leftText, variableNames, this));
            switch (op)
            {
                case '*':
                    SetOperation(Operation.Multiplication);
                    break;
                case '/':
                    SetOperation(Operation.Division);
                    break;
                case '%':
                    SetOperation(Operation.Modulus);
                    break;
                // Only '^' can reach this case, because the scan accepts just four operator
                // characters.
                default:
                    SetOperation(Operation.Power);
                    break;
            }
        }
        else
        {
            SetOperation(Operation.Value);
            SetRight(new(formula, variableNames, this));
        }
    }

    /// <summary>
    /// This repeats the constructor's split rule without building nodes, so both must stay in step.
    /// If the left part fails, the right part is not checked, and errors then hold only the left
    /// part's messages.
    /// </summary>
    public static bool CanParse(string formula, string[] variableNames, System.Collections.Generic.List<string> errors)
    {
        int operatorIndex = -1;
        int depth = 0;
        for (int i = formula.Length - 1; i > 0; i--)
        {
            if (formula[i] == '*' || formula[i] == '/' || formula[i] == '^' || formula[i] == '%')
            {
                if (depth == 0)
                {
                    operatorIndex = i;
                    break;
                }
            }
            if (formula[i] == ')')
            {
                depth++;
            }
            else if (formula[i] == '(')
            {
                depth--;
            }
        }
        if (operatorIndex > 0)
        {
            string leftText = formula.Substring(0, operatorIndex);
            string rightText = formula.Substring(operatorIndex + 1);
            return CanParse(leftText, variableNames, errors) && FactorNode.IsValidFormula(rightText, variableNames, errors);
        }
        return FactorNode.IsValidFormula(formula, variableNames, errors);
    }

    public void SetRight(FactorNode value)
    {
        right = value;
    }

    /// <summary>
    /// All operators work on doubles. A zero divisor yields infinity or NaN rather than an
    /// exception, and Value passes the single factor through unchanged.
    /// </summary>
    public override double Evaluate(double[] values)
    {
        if (GetOperation() == Operation.Division)
        {
            return GetLeft().Evaluate(values) / GetRight().Evaluate(values);
        }
        else if (GetOperation() == Operation.Modulus)
        {
            return GetLeft().Evaluate(values) % GetRight().Evaluate(values);
        }
        if (GetOperation() == Operation.Multiplication)
        {
            return GetLeft().Evaluate(values) * GetRight().Evaluate(values);
        }
        if (GetOperation() == Operation.Power)
        {
            return System.Math.Pow(GetLeft().Evaluate(values), GetRight().Evaluate(values));
        }
        return GetRight().Evaluate(values);
    }
}
