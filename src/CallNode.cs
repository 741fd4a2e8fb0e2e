using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A function call inside a formula, such as "sqrt(a)" or "max(a, b*2)": the function name and
/// one sub-formula per argument, split at the commas outside brackets. Its static Split,
/// HasKnownArity and Apply serve BinaryExpression, its twin in the other formula tree, too.
/// </summary>
internal sealed class CallNode : NamedFunction
{
    private static readonly Dictionary<string, int> Arity = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
    {
        { "abs", 1 }, { "sqrt", 1 }, { "sin", 1 }, { "cos", 1 }, { "tan", 1 },
        { "asin", 1 }, { "acos", 1 }, { "atan", 1 }, { "exp", 1 }, { "log", 1 },
        { "log10", 1 }, { "floor", 1 }, { "ceil", 1 }, { "round", 1 }, { "sign", 1 },
        { "min", -1 }, { "max", -1 }, { "pow", 2 }, { "atan2", 2 },
    };

    private readonly string function;
    private readonly List<FormulaEvaluator> arguments = new List<FormulaEvaluator>();

    public CallNode(string text, string[] variables, NamedFunction parent)
        : base(text, variables, parent)
    {
        Split(text.Trim(), out function, out List<string> parts);
        foreach (string part in parts)
            arguments.Add(new FormulaEvaluator(part, variables, this));
    }

    public string GetFunction() => function;

    /// <summary>
    /// True for "name(args)" with a known function, the right number of arguments and arguments
    /// that are valid formulas themselves.
    /// </summary>
    public static bool IsValid(string text, string[] variables, List<string> errors)
    {
        if (!Split(text?.Trim() ?? string.Empty, out string name, out List<string> parts))
            return false;
        if (!HasKnownArity(name, parts, errors))
            return false;
        return parts.All(part => FormulaEvaluator.Validate(part, variables, errors));
    }

    /// <summary>
    /// True for a known function name with the right number of arguments (min and max take any
    /// number but none); a wrong count is reported in errors.
    /// </summary>
    internal static bool HasKnownArity(string name, List<string> parts, List<string> errors)
    {
        if (!Arity.TryGetValue(name, out int count))
            return false;
        if (count > 0 ? parts.Count != count : parts.Count == 0)
        {
            errors?.Add(string.Format(CultureInfo.InvariantCulture, "{0}: wrong number of arguments", name));
            return false;
        }
        return true;
    }

    public override double Evaluate(double[] values)
    {
        return Apply(function, arguments.Select(argument => argument.Evaluate(values)).ToArray());
    }

    /// <summary>The value of the named function for the argument values a (NaN for an unknown name).</summary>
    internal static double Apply(string function, double[] a)
    {
        switch (function.ToLowerInvariant())
        {
            case "abs": return Math.Abs(a[0]);
            case "sqrt": return Math.Sqrt(a[0]);
            case "sin": return Math.Sin(a[0]);
            case "cos": return Math.Cos(a[0]);
            case "tan": return Math.Tan(a[0]);
            case "asin": return Math.Asin(a[0]);
            case "acos": return Math.Acos(a[0]);
            case "atan": return Math.Atan(a[0]);
            case "exp": return Math.Exp(a[0]);
            case "log": return Math.Log(a[0]);
            case "log10": return Math.Log10(a[0]);
            case "floor": return Math.Floor(a[0]);
            case "ceil": return Math.Ceiling(a[0]);
            case "round": return Math.Round(a[0]);
            case "sign": return Math.Sign(a[0]);
            case "min": return a.Min();
            case "max": return a.Max();
            case "pow": return Math.Pow(a[0], a[1]);
            case "atan2": return Math.Atan2(a[0], a[1]);
            default: return double.NaN;
        }
    }

    /// <summary>
    /// Splits "name(a, b)" into the name and the argument texts; false when the text is not a
    /// call (no name, no brackets around the whole argument list, unbalanced brackets).
    /// </summary>
    internal static bool Split(string text, out string name, out List<string> parts)
    {
        name = string.Empty;
        parts = new List<string>();
        int open = text.IndexOf('(');
        if (open <= 0 || !text.EndsWith(")"))
            return false;
        name = text.Substring(0, open).Trim();
        if (name.Length == 0 || !char.IsLetter(name[0]) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
            return false;
        string inner = text.Substring(open + 1, text.Length - open - 2);
        int depth = 0, start = 0;
        for (int i = 0; i < inner.Length; i++)
        {
            if (inner[i] == '(')
                depth++;
            else if (inner[i] == ')')
            {
                depth--;
                if (depth < 0)
                    return false;
            }
            else if (inner[i] == ',' && depth == 0)
            {
                parts.Add(inner.Substring(start, i - start).Trim());
                start = i + 1;
            }
        }
        if (depth != 0)
            return false;
        if (inner.Trim().Length > 0)
            parts.Add(inner.Substring(start).Trim());
        return parts.All(part => part.Length > 0);
    }
}
