/*
 * Parses text of the form "left op right ? whenTrue : whenFalse" into a tree of FormulaEvaluator
 * nodes and evaluates it. Text without such a top-level conditional becomes a leaf that wraps
 * ExpressionNode2. The constructor and Validate run the same right-to-left scan: one builds child
 * nodes, the other only checks each part through ExpressionNode2.Matches, so any change to one
 * scan must be made in the other. Evaluate recurses through the children and picks a branch by the
 * stored comparison. ButtonPrinter, also here, draws a shaded four-by-four grid.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

sealed partial class FormulaEvaluator : NamedFunction
{
    public enum NodeKind
    {
        BooleanExpression,
        NumberExpression
    }

    public enum ComparisonOperator
    {
        LessThan,
        GreaterThan,
        LessThanEqual,
        GreaterThanEqual,
        Equal,
        NotEqual
    }

    /// <summary>
    /// Never set for conditional nodes, so they keep the default BooleanExpression; only leaves get
    /// NumberExpression, and Evaluate relies on that split.
    /// </summary>
    private NodeKind kind;
    private ComparisonOperator comparison;
    private FormulaEvaluator left;
    private FormulaEvaluator right;
    private FormulaEvaluator whenTrue;
    private FormulaEvaluator whenFalse;
    /// <summary>
    /// Set only on leaf nodes; the four child links are set only on conditional nodes.
    /// </summary>
    private ExpressionNode2 leaf;
    private string operatorText;

    public FormulaEvaluator(string inString, string[] values, NamedFunction parent) : base(inString, values, parent)
    {
        // Removes every occurrence of a fixed resource string first; Validate does the same, so
        // both see identical text and split it the same way.
        inString = inString.Replace(ResourceStrings.GetString(1582503020), string.Empty);
        int i = 0;
        int higestindex = -1;
        int foundindex = -1;
        int in1depth = 0;
        int in1Startindex = -1;
        int in1size = -1;
        int in1depthstart = 0;

        // Scans from the end, so ')' raises depth and '(' lowers it. Index 0 is never visited,
        // which keeps Substring(i - 1, 2) in range and means an operator at index 0 is never
        // taken. Each later hit at depth 0 overwrites higestindex and foundindex, so they end at
        // the leftmost ':' and '?' seen before the operator.
        for (i = inString.Length - 1; i > 0; i--)
        {
            if (inString[i] == ':' && in1depth == 0)
            {
                higestindex = i;
                continue;
            }
            if (inString[i] == '?' && in1depth == 0 && higestindex > 0)
            {
                foundindex = i;
                continue;
            }
            // A comparison is accepted only after both ':' and '?' are known and only at depth 0
            // or 1. That depth, kept in in1depthstart, later trims that many characters from the
            // front of the left text and from the end of the right text. A two-character operator
            // starts one position left of i.
            if (isComp(inString.Substring(i - 1, 2)) && higestindex > 0 && foundindex > 0)
            {
                if (in1depth == 0 || in1depth == 1)
                {
                    in1depthstart = in1depth;
                    in1Startindex = i;
                    in1size = getLentgh(inString.Substring(i - 1, 2));
                    if (in1size == 2)
                    {
                        in1Startindex--;
                    }
                    break;
                }
            }
            if (inString[i] == ')')
            {
                in1depth++;
                continue;
            }
            if (inString[i] == '(')
            {
                in1depth--;
                continue;
            }
        }
        // Example: for "a<b?c:d" the scan records ':' at 5 and '?' at 3, then takes '<' at 1 as a
        // one-character operator, giving left "a", right Substring(2, 1) = "b", true "c" and false
        // "d".
        if (higestindex > 0 && foundindex > 0 && in1Startindex > 0)
        {
            string in1String = inString.Substring(in1depthstart, in1Startindex - in1depthstart);
            string in2String = inString.Substring(in1Startindex + in1size, foundindex - in1Startindex - in1size - in1depthstart);
            string thirdString = inString.Substring(foundindex + 1, higestindex - foundindex - 1);
            string fourthString = inString.Substring(higestindex + 1);

            string compString;
            compString = inString.Substring(in1Startindex, in1size);


            SetOperator(ParseOperator(compString));


            SetOperatorText(compString);


            SetLeft(new FormulaEvaluator(in1String, values, this));
            SetRight(new FormulaEvaluator(in2String, values, this));

            SetWhenTrue(new FormulaEvaluator(thirdString, values, this));
            SetWhenFalse(new FormulaEvaluator(fourthString, values, this));
        }
        else
        {
            // Without a top-level comparison, '?' and ':' all found, the whole text becomes one
            // numeric leaf.
            SetKind(NodeKind.NumberExpression);
            SetLeaf(new ExpressionNode2(inString, values, this));
        }
    }

    public static bool Validate(string inString, string[] values, List<string> missing)
    {
        inString = inString.Replace(ResourceStrings.GetString(1582503020), string.Empty);
        int i = 0;
        int higestindex = -1;
        int foundindex = -1;
        int in1depth = 0;
        int in1Startindex = -1;
        int in1size = -1;
        int in1depthstart = 0;

        for (i = inString.Length - 1; i > 0; i--)
        {
            if (inString[i] == ':' && in1depth == 0)
            {
                higestindex = i;
                continue;
            }
            if (inString[i] == '?' && in1depth == 0 && higestindex > 0)
            {
                foundindex = i;
                continue;
            }
            if (isComp(inString.Substring(i - 1, 2)) && higestindex > 0 && foundindex > 0)
            {
                if (in1depth == 0 || in1depth == 1)
                {
                    in1depthstart = in1depth;
                    in1Startindex = i;
                    in1size = getLentgh(inString.Substring(i - 1, 2));
                    if (in1size == 2)
                    {
                        in1Startindex--;
                    }
                    break;
                }
            }
            if (inString[i] == ')')
            {
                in1depth++;
                continue;
            }
            if (inString[i] == '(')
            {
                in1depth--;
                continue;
            }
        }
        if (higestindex > 0 && foundindex > 0 && in1Startindex > 0)
        {
            string in1String = inString.Substring(in1depthstart, in1Startindex - in1depthstart);
            string in2String = inString.Substring(in1Startindex + in1size, foundindex - in1Startindex - in1size - in1depthstart);
            string thirdString = inString.Substring(foundindex + 1, higestindex - foundindex - 1);
            string fourthString = inString.Substring(higestindex + 1);


            // Checks the right, left, true and false parts in that order; && stops at the first
            // failure, so later parts add nothing to missing.
            return (Validate(in2String, values, missing) && Validate(in1String, values, missing) && Validate(thirdString, values, missing) && Validate(fourthString, values, missing));
        }
        else
        {
            return ExpressionNode2.Matches(inString, values, missing);
        }
    }

    /// <summary>
    /// Tests the pair that ends at the scanned index: true when its second character is '&lt;' or
    /// '&gt;', or when the whole pair equals one of four resource strings.
    /// </summary>
    private static bool isComp(string cc)
    {
        if (cc[1] == '<')
        {
            return true;
        }
        if (cc[1] == '>')
        {
            return true;
        }
        if (cc == ResourceStrings.GetString(1582454934))
        {
            return true;
        }
        if (cc == ResourceStrings.GetString(1582454921) || cc == ResourceStrings.GetString(1582454912) || cc == ResourceStrings.GetString(1582454971))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives 1 when the second character is '&lt;' or '&gt;', so only that character is the
    /// operator; any other accepted pair counts as two characters.
    /// </summary>
    private static int getLentgh(string cc)
    {
        if (cc[1] == '<')
        {
            return 1;
        }
        if (cc[1] == '>')
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Text that matches none of the first five resource strings falls through to NotEqual.
    /// </summary>
    private static ComparisonOperator ParseOperator(string cc)
    {
        if (cc == ResourceStrings.GetString(1582454962))
        {
            return ComparisonOperator.GreaterThan;
        }
        if (cc == ResourceStrings.GetString(1582454954))
        {
            return ComparisonOperator.LessThan;
        }
        if (cc == ResourceStrings.GetString(1582454934))
        {
            return ComparisonOperator.LessThanEqual;
        }
        if (cc == ResourceStrings.GetString(1582454921))
        {
            return ComparisonOperator.GreaterThanEqual;
        }
        else if (cc == ResourceStrings.GetString(1582454912))
        {
            return ComparisonOperator.Equal;
        }
        return ComparisonOperator.NotEqual;
    }

    public NodeKind GetKind()
    {
        return kind;
    }

    public void SetKind(NodeKind inExpresstype)
    {
        kind = inExpresstype;
    }

    public ComparisonOperator GetOperator()
    {
        return comparison;
    }

    public void SetOperator(ComparisonOperator value)
    {
        comparison = value;
    }

    public FormulaEvaluator GetLeft()
    {
        return left;
    }

    public void SetLeft(FormulaEvaluator value)
    {
        left = value;
    }

    public FormulaEvaluator GetRight()
    {
        return right;
    }

    public void SetRight(FormulaEvaluator inEvaluateBoolean)
    {
        right = inEvaluateBoolean;
    }

    public FormulaEvaluator GetWhenTrue()
    {
        return whenTrue;
    }

    public void SetWhenTrue(FormulaEvaluator value)
    {
        whenTrue = value;
    }

    public FormulaEvaluator GetWhenFalse()
    {
        return whenFalse;
    }

    public void SetWhenFalse(FormulaEvaluator value)
    {
        whenFalse = value;
    }

    public ExpressionNode2 GetLeaf()
    {
        return leaf;
    }

    public void SetLeaf(ExpressionNode2 value)
    {
        leaf = value;
    }

    public string GetOperatorText()
    {
        return operatorText;
    }

    public void SetOperatorText(string value)
    {
        operatorText = value;
    }

    /// <summary>
    /// Leaves delegate to ExpressionNode2. Conditional nodes evaluate all four children before
    /// comparing, so both branches are always computed. Because of how the tests are written, a NaN
    /// operand selects whenFalse for the four ordering operators and for Equal, but whenTrue for
    /// NotEqual.
    /// </summary>
    public override double Evaluate(double[] inValues)
    {
        if (GetKind() == NodeKind.NumberExpression)
        {
            return GetLeaf().Evaluate(inValues);
        }
        double d = GetWhenTrue().Evaluate(inValues);
        double d2 = GetWhenFalse().Evaluate(inValues);
        double d3 = GetLeft().Evaluate(inValues);
        double d4 = GetRight().Evaluate(inValues);
        if (GetOperator() == ComparisonOperator.LessThan)
        {
            if (!(d3 < d4))
            {
                return d2;
            }
            return d;
        }
        if (GetOperator() == ComparisonOperator.GreaterThan)
        {
            if (!(d3 > d4))
            {
                return d2;
            }
            return d;
        }
        if (GetOperator() == ComparisonOperator.LessThanEqual)
        {
            if (!(d3 <= d4))
            {
                return d2;
            }
            return d;
        }
        if (GetOperator() == ComparisonOperator.GreaterThanEqual)
        {
            if (!(d3 >= d4))
            {
                return d2;
            }
            return d;
        }
        if (GetOperator() == ComparisonOperator.Equal)
        {
            if (d3 != d4)
            {
                return d2;
            }
            return d;
        }
        if (GetOperator() == ComparisonOperator.NotEqual)
        {
            if (d3 == d4)
            {
                return d2;
            }
            return d;
        }
        return d;
    }
}
/// <summary>
/// Draws a four-by-four grid of 0.25-sized cells in two passes: first colored by position with the
/// flag false, then every cell in gray with the flag true.
/// </summary>
sealed class ButtonPrinter : CanvasBase
{
    protected override void DrawContent()
    {
        int i;
        int j;
        for (i = 0; i < 4; i++)
        {
            for (j = 0; j < 4; j++)
            {
                SKColor color = InverseColor();
                // Cells whose first index i exceeds j are gray, the diagonal is light gray, and
                // the rest use InverseColor(); for example i=2, j=1 is gray, while i=1, j=2 keeps
                // the inverse color.
                if (i > j)
                {
                    color = SKColors.Gray;
                }
                if (i == j)
                {
                    color = SKColors.LightGray;
                }

                DrawRectangle(i * 0.25f, j * 0.25f, 0.25f, 0.25f, color, false, 1f);
            }
        }
        // Runs after the colored pass, so these gray cells are drawn last at the same positions.
        for (int k = 0; k < 4; k++)
        {
            for (int l = 0; l < 4; l++)
            {
                DrawRectangle(k * 0.25f, l * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
            }
        }
    }
}
