using System.Collections.Generic;

/// <summary>The check name the text formulas (TemplateRenderer, ExpressionNode3) use.</summary>
sealed partial class FormulaEvaluator
{
    public static bool IsValid(string inString, string[] values, List<string> missing) => Validate(inString, values, missing);
}
