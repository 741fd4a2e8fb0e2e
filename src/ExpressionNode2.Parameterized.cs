/*
 * Parses an additive expression into a chain of nodes and evaluates it. The constructor finds the
 * rightmost '+' or binary '-' outside parentheses. It makes the text to its right an
 * ExpressionNode term and parses the text to its left as another ExpressionNode2, so "a-b-c"
 * becomes (a-b)-c and Evaluate keeps left-to-right order. CheckSyntax repeats the same scan
 * without building nodes.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ExpressionNode2 : ParameterizedFunction {
    /// <summary>
    /// Addittion and Substraction choose how Evaluate joins the left operand and the term; None
    /// marks the end of the chain, where only the term exists.
    /// </summary>
    internal enum OperatorKind {
        Addittion,
        Substraction,
        None,
    }

    private ExpressionNode2.OperatorKind operatorKind;

    private ExpressionNode term;

    /// <summary>
    /// Null when the operator is None.
    /// </summary>
    private ExpressionNode2 leftOperand;

    public ExpressionNode2(string expression, string[] variables, NamedFunction parent) : base(expression, variables, parent) {
        // Every "(-" sequence becomes "(0-" before scanning, so the sign is kept as a subtraction.
        expression = expression.Replace("(-", "(0-");
        // num is the split index and stays -1 while none is found. num2 is the parenthesis depth
        // seen from the right: it rises on ')' and falls on '(', so 0 means top level.
        int num = -1;
        int num2 = 0;
        // Index 0 is never examined, so a leading sign as in "-x" stays part of the term.
        for (int i = expression.Length - 1; i > 0; i--) {
            // A '-' right after another operator, as in "2*-3", is a sign, not a split. Tracing
            // "a+b*(c-d)": ')' raises the depth to 1, so the '-' is skipped; '(' returns it to 0,
            // and the '+' at index 1 becomes the split.
            if ((expression[i] == '-' && !ExpressionNode2.IsOperator(expression[i - 1])) || expression[i] == '+') {
                if (num2 == 0) {
                    num = i;
                    break;
                }
            }
            if (expression[i] == ')') {
                num2++;
            } else if (expression[i] == '(') {
                num2--;
            }
        }
        if (num > 0) {
            string text = expression.Substring(0, num);
            string text2 = expression.Substring(num + 1);
            char c = expression[num];
            this.SetTerm(new ExpressionNode(text2, variables, this));
            this.SetLeftOperand(new ExpressionNode2(text, variables, this));
            if (c == '-') {
                this.SetOperator(ExpressionNode2.OperatorKind.Substraction);
                return;
            }
            this.SetOperator(ExpressionNode2.OperatorKind.Addittion);
            return;
        } else {
            this.SetOperator(ExpressionNode2.OperatorKind.None);
            this.SetTerm(new ExpressionNode(expression, variables, this));
        }
    }

    public static bool CheckSyntax(string expression, string[] variables, List<string> errors) {
        expression = expression.Replace("(-", "(0-");
        int num = -1;
        int num2 = 0;
        for (int i = expression.Length - 1; i > 0; i--) {
            if ((expression[i] == '-' && !ExpressionNode2.IsOperator(expression[i - 1])) || expression[i] == '+') {
                if (num2 == 0) {
                    num = i;
                    break;
                }
            }
            if (expression[i] == ')') {
                num2++;
            } else if (expression[i] == '(') {
                num2--;
            }
        }
        if (num > 0) {
            string text = expression.Substring(0, num);
            // The right term is checked with a null error list, so only the leftmost term reports
            // into errors; && stops at the first term that fails.
            return ExpressionNode.CanParse(expression.Substring(num + 1), variables, null) && ExpressionNode2.CheckSyntax(text, variables, errors);
        }
        return ExpressionNode.CanParse(expression, variables, errors);
    }

    private static bool IsOperator(char c) {
        return (new char[] {
                '-',
                '+',
                '*',
                '/',
                '^'
        }).Contains(c);
    }

    public ExpressionNode2.OperatorKind GetOperator() {
        return this.operatorKind;
    }

    public void SetOperator(ExpressionNode2.OperatorKind kind) {
        this.operatorKind = kind;
    }

    public ExpressionNode GetTerm() {
        return this.term;
    }

    public void SetTerm(ExpressionNode node) {
        this.term = node;
    }

    public ExpressionNode2 GetLeftOperand() {
        return this.leftOperand;
    }

    public void SetLeftOperand(ExpressionNode2 node) {
        this.leftOperand = node;
    }

    public override double Evaluate(double[] values) {
        if (this.GetOperator() == ExpressionNode2.OperatorKind.Substraction) {
            return this.GetLeftOperand().Evaluate(values) - this.GetTerm().Evaluate(values);
        } else if (this.GetOperator() == ExpressionNode2.OperatorKind.Addittion) {
            return this.GetLeftOperand().Evaluate(values) + this.GetTerm().Evaluate(values);
        }
        return this.GetTerm().Evaluate(values);

    }

    // CheckSyntax under the name the other copy's callers use.
    public static bool Matches(string expression, string[] variables, List<string> unknowns) => CheckSyntax(expression, variables, unknowns);
}
