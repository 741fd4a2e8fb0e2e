/*
 * Parses a formula string into a tree of multiply, divide, modulo and power nodes and evaluates
 * that tree for given variable values. The constructor splits the text at the rightmost operator
 * outside parentheses, builds a left ExpressionNode and a right ExpressionNode3, and stores the
 * operation. Text with no such operator becomes a Value node that holds only a right operand.
 * CanEvaluate repeats the same split without building nodes and validates each piece.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ExpressionNode : NamedFunction
{
    private Operation operation;
    private ExpressionNode leftOperand;
    private ExpressionNode3 rightOperand;

    public ExpressionNode(string expression, string[] variables, NamedFunction parent) : base(expression, variables, parent)
    {
        SetName(expression);
        int splitIndex = -1;
        int depth = 0;
        // Scanning right to left and splitting at the last top-level operator makes these
        // operators left-associative. "a/b/c" splits into "a/b" and "c", giving (a/b)/c, and
        // "2^3^2" gives (2^3)^2 = 64. Position 0 is never examined, so an operator there is never
        // a split point.
        for (int i = expression.Length - 1; i > 0; i--)
        {
            char c = expression[i];
            if (c == '*' || c == '/' || c == '^' || c == '%')
            {
                if (depth == 0)
                {
                    splitIndex = i;
                    break;
                }
            }
            // Depth counts the closing parentheses seen from the right minus the opening ones. An
            // operator inside "(a*b)" is therefore passed over while depth is above zero.
            if (c == ')')
            {
                depth++;
            }
            else if (c == '(')
            {
                depth--;
            }
        }

        if (splitIndex > 0)
        {
            char op = expression[splitIndex];
            string left = expression.Substring(0, splitIndex);
            string right = expression.Substring(splitIndex + 1);
            SetRightOperand(new ExpressionNode3(right, variables, this));
            SetLeftOperand(new ExpressionNode(left, variables, this));
            switch (op)
            {
                case '*':
                    SetOperation(Operation.Multiply);
                    return;
                case '/':
                    SetOperation(Operation.Divide);
                    return;
                case '%':
                    SetOperation(Operation.Modulo);
                    return;
                default:
                    SetOperation(Operation.Power);
                    return;
            }
        }

        // No top-level *, /, ^ or % was found, so the whole text goes to ExpressionNode3 unsplit
        // and the left operand stays null.
        SetOperation(Operation.Value);
        SetRightOperand(new ExpressionNode3(expression, variables, this));
    }

    public static bool CanEvaluate(string expression, string[] variables, List<string> errors)
    {
        int splitIndex = -1;
        int depth = 0;
        // This uses the same scan as the constructor, so validation and construction split a given
        // string at the same place.
        for (int i = expression.Length - 1; i > 0; i--)
        {
            char c = expression[i];
            if (c == '*' || c == '/' || c == '^' || c == '%')
            {
                if (depth == 0)
                {
                    splitIndex = i;
                    break;
                }
            }
            if (c == ')')
            {
                depth++;
            }
            else if (c == '(')
            {
                depth--;
            }
        }

        if (splitIndex > 0)
        {
            string left = expression.Substring(0, splitIndex);
            string right = expression.Substring(splitIndex + 1);
            // The && short-circuits: when the left part fails, the right part is not checked and
            // adds nothing to errors.
            return CanEvaluate(left, variables, errors) && ExpressionNode3.IsValid(right, variables, errors);
        }
        return ExpressionNode3.IsValid(expression, variables, errors);
    }

    public Operation GetOperation()
    {
        return operation;
    }

    public void SetOperation(Operation value)
    {
        operation = value;
    }

    public ExpressionNode GetLeftOperand()
    {
        return leftOperand;
    }

    public void SetLeftOperand(ExpressionNode value)
    {
        leftOperand = value;
    }

    public ExpressionNode3 GetRightOperand()
    {
        return rightOperand;
    }

    public void SetRightOperand(ExpressionNode3 value)
    {
        rightOperand = value;
    }

    public override double Evaluate(double[] values)
    {
        switch (GetOperation())
        {
            case Operation.Divide:
                // Double arithmetic applies, so x/0 gives an infinity, 0/0 gives NaN, and x%0
                // gives NaN, without any exception.
                return GetLeftOperand().Evaluate(values) / GetRightOperand().Evaluate(values);
            case Operation.Modulo:
                return GetLeftOperand().Evaluate(values) % GetRightOperand().Evaluate(values);
            case Operation.Multiply:
                return GetLeftOperand().Evaluate(values) * GetRightOperand().Evaluate(values);
            case Operation.Power:
                return Math.Pow(GetLeftOperand().Evaluate(values), GetRightOperand().Evaluate(values));
            default:
                // A Value node has no left operand and just evaluates its right one.
                return GetRightOperand().Evaluate(values);
        }
    }

    // CanEvaluate under the name the other copy of the formula classes calls.
    public static bool CanParse(string formula, string[] variableNames, List<string> errors) => CanEvaluate(formula, variableNames, errors);
}
