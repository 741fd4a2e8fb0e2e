/*
 * Parses one operand string into a tree node and evaluates it against an argument array. The
 * constructor tries these forms in order: a numeric constant, a string wrapped in resource-defined
 * delimiters (handed to a FormulaEvaluator), a call accepted by CallNode.IsValid, and a prefixed
 * string negated by recursion. Anything else becomes a variable. IsValid runs similar checks
 * without building nodes, and Evaluate dispatches on the stored kind.
 */
using System;
using System.Collections.Generic;

internal sealed class ExpressionNode3 : NamedFunction
{
    public enum NodeKind
    {
        Constant = 0,
        Call = 1,
        Negated = 2,
        Range = 3,
        Variable = 4
    }

    private NodeKind kind;
    private CallNode listNode;
    private FormulaEvaluator rangeNode;
    public ExpressionNode3 NegatedNode;
    /// <summary>
    /// The first test that matches fixes the kind and returns, so a string passing several tests
    /// takes the earliest; only the field for that kind is set.
    /// </summary>
    public ExpressionNode3(string str, string[] variables, NamedFunction par) : base(str, variables, par)
    {
        SetName(str);
        if (double.TryParse(str, out double result))
        {
            SetKind(NodeKind.Constant);
            return;
        }
        if (str.StartsWith(ResourceStrings.GetString(1582499350)) && str.EndsWith(ResourceStrings.GetString(1582499342)))
        {
            SetKind(NodeKind.Range);
            // Substring(1, Length - 2) strips one character from each end, so a 5-character string
            // yields its middle 3.
            SetRangeNode(new FormulaEvaluator(str.Substring(1, str.Length - 2), variables, this));
            return;
        }
        if (CallNode.IsValid(str, variables, null))
        {
            SetKind(NodeKind.Call);
            SetListNode(new CallNode(str, variables, this));
            return;
        }
        if (str.StartsWith(ResourceStrings.GetString(1582502986)))
        {
            SetKind(NodeKind.Negated);
            // Drops only the leading character and parses the rest as a child node with this node
            // as parent.
            NegatedNode = new ExpressionNode3(str.Substring(1, str.Length - 1), variables, this);
            return;
        }
        SetKind(NodeKind.Variable);
    }
    /// <summary>
    /// Returns true if any form matches; unlike the constructor, it checks the prefixed form before
    /// CallNode and accepts a variable only if it is in the list.
    /// </summary>
    public static bool IsValid(string str, string[] variables, List<string> objects)
    {
        double result;
        if (double.TryParse(str, out result))
        {
            return true;
        }
        if (str.StartsWith(ResourceStrings.GetString(1582499350)) && str.EndsWith(ResourceStrings.GetString(1582499342)) && FormulaEvaluator.Validate(str.Substring(1, str.Length - 2), variables, objects))
        {
            return true;
        }
        if (str.StartsWith(ResourceStrings.GetString(1582502986)) && IsValid(str.Substring(1, str.Length - 1), variables, objects))
        {
            return true;
        }
        if (CallNode.IsValid(str, variables, objects))
        {
            return true;
        }
        if (IsVariable(str, variables))
        {
            return true;
        }
        return false;
    }
    private static bool IsVariable(string str, string[] variables)
    {
        foreach (string a in variables)
        {
            if (str == a)
            {
                return true;
            }
        }
        return false;
    }
    public NodeKind GetKind()
    {
        return kind;
    }
    public void SetKind(NodeKind kind)
    {
        this.kind = kind;
    }
    public CallNode GetListNode()
    {
        return listNode;
    }
    public void SetListNode(CallNode node)
    {
        listNode = node;
    }
    public FormulaEvaluator GetRangeNode()
    {
        return rangeNode;
    }
    public void SetRangeNode(FormulaEvaluator node)
    {
        rangeNode = node;
    }
    public override double Evaluate(double[] argument)
    {
        if (GetKind() == NodeKind.Constant)
        {
            // Constants keep only their text, so the name is parsed again on each call.
            return double.Parse(GetName());
        }
        if (GetKind() == NodeKind.Range)
        {
            return GetRangeNode().Evaluate(argument);
        }
        if (GetKind() == NodeKind.Call)
        {
            return GetListNode().Evaluate(argument);
        }
        if (GetKind() == NodeKind.Negated)
        {
            return -NegatedNode.Evaluate(argument);
        }
        // Variables are looked up by position: a name equal to the second parameter name reads
        // argument[1]; with no match num stays -1 and the index throws.
        int num = -1;
        for (int i = 0; i < GetParameterNames().Length; i++)
        {
            if (GetParameterNames()[i] == GetName())
            {
                num = i;
                break;
            }
        }
        return argument[num];
    }
}
