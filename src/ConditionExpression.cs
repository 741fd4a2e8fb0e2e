/*
 * Parses a formula of the shape "A op B ? C : D" into a tree in which comparing A with B picks C
 * or D, then evaluates that tree against a parameter array. The constructor scans the text right
 * to left while counting bracket depth. It looks for a top-level ':' and '?' and the comparison
 * operator nearest to the left of that '?', then builds four child ConditionExpression nodes from
 * the pieces. Text with no such split becomes a Rule node that wraps an ExpressionNode2 leaf.
 * IsValid repeats the same scan without building nodes and passes leaf text to
 * ExpressionNode2.CheckSyntax.
 */
using System;
using System.Collections.Generic;


internal sealed class ConditionExpression : ParameterizedFunction
{
    public enum ComparisonOperator
    {
        LessThan,
        GreaterThan,
        LessOrEqual,
        GreaterOrEqual,
        Equal,
        NotEqual
    }

    public enum ExpressionKind
    {
        Condition,
        Rule
    }

    /// <summary>
    /// The constructor sets Rule only on the leaf path, so a split node keeps this field's default,
    /// Condition.
    /// </summary>
    ExpressionKind Etype;

    ComparisonOperator op;

    ConditionExpression op1;

    ConditionExpression op2;

    ConditionExpression op3;

    ConditionExpression op4;

    ExpressionNode2 fe;

    string expression;

    public ConditionExpression(string formula, string[] categoryRanges, ParameterizedFunction par) : base(formula, categoryRanges, par)
    {
        //Handle brackets and symbols
        formula = formula.Replace(EncodedStringTable.LookupString(-2032513257), string.Empty);
        //Handle the operators
        int i, bracketcnt;

        int loponind = -1;
        int hiponind = -1;

        bracketcnt = 0;

        int opind = -1;
        int opsize = -1;

        int optype = 0;

        // Scanning from the end, ':' and '?' count only at bracket depth 0, and '?' counts only
        // once a ':' has been seen to its right; a later match further left overwrites the stored
        // index. The first operator found after both are set, at depth 0 or 1, ends the scan, so
        // anything to its left stays in the first operand and is parsed again recursively. The
        // loop stops at 1 so the two-character window at i - 1 never starts before index 0.
        for (i = formula.Length - 1; i > 0; i--)
        {
            if (formula[i] == ':' && bracketcnt == 0)
            {
                loponind = i;
            }
            else if (formula[i] == '?' && bracketcnt == 0 && loponind > 0)
            {
                hiponind = i;
            }
            else if (isHiPriOp(formula.Substring(i - 1, 2)) && loponind > 0 && hiponind > 0)
            {
                if (bracketcnt == 0 || bracketcnt == 1)
                {
                    // optype records the depth, 0 or 1; at depth 1 the split below drops one
                    // character at the start of first and one just before the '?'.
                    optype = bracketcnt;
                    opind = i;
                    opsize = gethipriopsize(formula.Substring(i - 1, 2));
                    // A two-character operator starts at i - 1, so opind is moved back to its
                    // first character.
                    if (opsize == 2)
                        opind--;
                    break;
                }
            }
            else if (formula[i] == ')')
            {
                bracketcnt++;
            }
            else if (formula[i] == '(')
            {
                bracketcnt--;
            }
        }
        // All three positions must be found and the operator must not start at index 0; otherwise
        // the whole text becomes a leaf.
        if (loponind > 0 && hiponind > 0 && opind > 0)
        {
            expression = formula.Substring(opind, opsize);
            // Example: for "(x<y)?1:2", once the scan settles on '<' at 2 at depth 1, with '?' at
            // 5 and ':' at 7, first = Substring(1, 1) = "x", second = Substring(3, 5 - 2 - 1 - 1)
            // = "y", third = Substring(6, 1) = "1" and last = Substring(8) = "2".
            string first = formula.Substring(optype, opind - optype);
            string second = formula.Substring(opind + opsize, hiponind - opind - opsize - optype);
            string third = formula.Substring(hiponind + 1, loponind - hiponind - 1);
            string last = formula.Substring(loponind + 1);

            //Set Operator
            SetOperator(getOperator(expression));
            SetOperatorText(expression);

            SetFirstOperand(new ConditionExpression(first, categoryRanges, this));
            SetSecondOperand(new ConditionExpression(second, categoryRanges, this));
            SetThirdOperand(new ConditionExpression(third, categoryRanges, this));
            SetFourthOperand(new ConditionExpression(last, categoryRanges, this));

            // Returning here skips SetKind, so the node stays a Condition.
            return;
        }
        //Check for Parameter
        SetKind(ExpressionKind.Rule);
        SetLeaf(new ExpressionNode2(formula, categoryRanges, this));
    }

    /// <summary>
    /// Repeats the constructor's scan and split step for step, so the pieces checked here are the
    /// ones the constructor would build.
    /// </summary>
    public static bool IsValid(string formula, string[] categoryRanges, List<string> errors)
    {
        formula = formula.Replace(EncodedStringTable.LookupString(-2032513257), string.Empty);

        int loponind = -1;
        int hiponind = -1;
        int bracketcnt = 0;
        int opind = -1;
        int opsize = -1;
        int optype = 0;

        for (int i = formula.Length - 1; i > 0; i--)
        {
            if (formula[i] == ':' && bracketcnt == 0)
            {
                loponind = i;
            }
            else if (formula[i] == '?' && bracketcnt == 0 && loponind > 0)
            {
                hiponind = i;
            }
            else if (isHiPriOp(formula.Substring(i - 1, 2)) && loponind > 0 && hiponind > 0
                && (bracketcnt == 0 || bracketcnt == 1))
            {
                optype = bracketcnt;
                opind = i;
                opsize = gethipriopsize(formula.Substring(i - 1, 2));
                if (opsize == 2)
                    opind--;
                break;
            }
            else if (formula[i] == ')')
            {
                bracketcnt++;
            }
            else if (formula[i] == '(')
            {
                bracketcnt--;
            }
        }

        if (loponind > 0 && hiponind > 0 && opind > 0)
        {
            string first = formula.Substring(optype, opind - optype);
            string second = formula.Substring(opind + opsize, hiponind - opind - opsize - optype);
            string third = formula.Substring(hiponind + 1, loponind - hiponind - 1);
            string last = formula.Substring(loponind + 1);

            // The second operand is checked first, and && stops at the first piece that fails, so
            // once one piece fails the later pieces are not checked.
            return IsValid(second, categoryRanges, errors) && IsValid(first, categoryRanges, errors)
                && IsValid(third, categoryRanges, errors) && IsValid(last, categoryRanges, errors);
        }

        return ExpressionNode2.CheckSyntax(formula, categoryRanges, errors);
    }

    //Check if symbol is a high priority operator
    private static bool isHiPriOp(string sym)
    {
        // A '<' or '>' in the second position of the window counts on its own; otherwise the whole
        // two-character window must equal one of four table strings.
        if (sym[1] == '<' || sym[1] == '>' ||
            sym == EncodedStringTable.LookupString(-2032455669) || sym == EncodedStringTable.LookupString(-2032455652) ||
            sym == EncodedStringTable.LookupString(-2032455659) || sym == EncodedStringTable.LookupString(-2032455570))
            return true;
        return false;
    }

    //Get the size of the operation notation
    private static int gethipriopsize(string sym)
    {
        // Size 1 means the operator is only the character at i; any other accepted window is taken
        // as a two-character operator.
        if (sym[1] == '<' || sym[1] == '>')
            return 1;
        return 2;
    }

    //Get operator based on expression
    private static ComparisonOperator getOperator(string sym)
    {
        // The operator text is compared with table entries in order, and text that matches none of
        // them falls through to NotEqual; the fourth entry that isHiPriOp accepts is not among the
        // entries compared here.
        if (sym == EncodedStringTable.LookupString(-2032455577))
            return ComparisonOperator.GreaterThan;
        if (sym == EncodedStringTable.LookupString(-2032455553))
            return ComparisonOperator.LessThan;
        if (sym == EncodedStringTable.LookupString(-2032455669))
            return ComparisonOperator.LessOrEqual;
        if (sym == EncodedStringTable.LookupString(-2032455652))
            return ComparisonOperator.GreaterOrEqual;
        if (sym == EncodedStringTable.LookupString(-2032455659))
            return ComparisonOperator.Equal;
        return ComparisonOperator.NotEqual;
    }

    public ExpressionKind GetKind()
    {
        return Etype;
    }

    public void SetKind(ExpressionKind kind)
    {
        Etype = kind;
    }

    public ComparisonOperator GetOperator()
    {
        return op;
    }

    public void SetOperator(ComparisonOperator value)
    {
        op = value;
    }

    public ConditionExpression GetFirstOperand()
    {
        return op1;
    }

    public void SetFirstOperand(ConditionExpression value)
    {
        op1 = value;
    }

    public ConditionExpression GetSecondOperand()
    {
        return op2;
    }

    public void SetSecondOperand(ConditionExpression value)
    {
        op2 = value;
    }

    public ConditionExpression GetThirdOperand()
    {
        return op3;
    }

    public void SetThirdOperand(ConditionExpression value)
    {
        op3 = value;
    }

    public ConditionExpression GetFourthOperand()
    {
        return op4;
    }

    public void SetFourthOperand(ConditionExpression value)
    {
        op4 = value;
    }

    public ExpressionNode2 GetLeaf()
    {
        return fe;
    }

    public void SetLeaf(ExpressionNode2 value)
    {
        fe = value;
    }

    public string GetOperatorText()
    {
        return expression;
    }

    public void SetOperatorText(string value)
    {
        expression = value;
    }

    public override double Evaluate(double[] prams)
    {
        if (GetKind() == ExpressionKind.Rule)
            return GetLeaf().Evaluate(prams);
        // All four operands are evaluated before the comparison, so both branches run on every
        // call. For example, with first 3, second 5 and LessThan, the third operand's value is
        // returned; with GreaterThan it is the fourth.
        double resultH = GetThirdOperand().Evaluate(prams);
        double resultL = GetFourthOperand().Evaluate(prams);
        double compareH = GetFirstOperand().Evaluate(prams);
        double compareL = GetSecondOperand().Evaluate(prams);

        // If either side is NaN, every comparison here is false except NotEqual, so NaN selects
        // the fourth operand for every operator but NotEqual, which selects the third.
        switch (GetOperator())
        {
            case ComparisonOperator.LessThan:
                if (compareH < compareL)
                    return resultH;
                return resultL;
            case ComparisonOperator.GreaterThan:
                if (compareH > compareL)
                    return resultH;
                return resultL;
            case ComparisonOperator.LessOrEqual:
                if (compareH <= compareL)
                    return resultH;
                return resultL;
            case ComparisonOperator.GreaterOrEqual:
                if (compareH >= compareL)
                    return resultH;
                return resultL;
            case ComparisonOperator.Equal:
                if (compareH == compareL)
                    return resultH;
                return resultL;
            case ComparisonOperator.NotEqual:
                if (compareH != compareL)
                    return resultH;
                return resultL;
            default:
                break;
        }

        return resultH;

    }

}
