using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A function call inside a formula of the ParameterizedFunction tree (the FormulaTerm parser),
/// such as "sqrt(a)" or "max(a, b*2)": the function name and one sub-formula per argument, split at
/// the commas outside brackets. It is CallNode's twin for the NamedFunction tree.
/// </summary>
internal sealed class BinaryExpression : ParameterizedFunction
{
    private readonly string function;

    private readonly List<ConditionExpression> arguments = new List<ConditionExpression>();

    public BinaryExpression(string formula, string[] argumentNames, ParameterizedFunction parent)
        : base(formula, argumentNames, parent)
    {
        CallNode.Split(formula.Trim(), out function, out List<string> parts);
        foreach (string part in parts)
        {
            arguments.Add(new ConditionExpression(part, argumentNames, this));
        }
    }

    /// <summary>
    /// True for "name(args)" with a known function, the right number of arguments and arguments
    /// that are valid formulas themselves.
    /// </summary>
    public static bool IsValid(string formula, string[] argumentNames, List<string> errors)
    {
        if (!CallNode.Split(formula?.Trim() ?? string.Empty, out string name, out List<string> parts))
        {
            return false;
        }
        if (!CallNode.HasKnownArity(name, parts, errors))
        {
            return false;
        }
        return parts.All(part => ConditionExpression.IsValid(part, argumentNames, errors));
    }

    public override double Evaluate(double[] values)
    {
        return CallNode.Apply(function, arguments.Select(argument => argument.Evaluate(values)).ToArray());
    }
}
