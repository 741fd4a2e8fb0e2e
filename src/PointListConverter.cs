/*
 * Turns a separator-delimited string into a List<Vector2D> and stores it on the given property by
 * reflection. Each piece must parse as a point; on the first failure a message with a format hint
 * is logged and false is returned, leaving the property unchanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class PointListConverter : PropertyEditorBase
{
	public override bool TrySetValue(object target, PropertyInfo property, string value)
	{
		string[] array = value.Split(PropertyEditorBase.Separators, StringSplitOptions.RemoveEmptyEntries);
		// A value made only of separators leaves no pieces and is rejected here.
		if (array.Length == 0)
		{
			AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032525097), PropertyName, value, this.GetFormatHint()));
			return false;
		}
		List<Vector2D> list = new List<Vector2D>();
		string[] array2 = array;
		foreach (string text in array2)
		{
			if (Vector2D.TryParse(text, out var point))
			{
				list.Add(point);
				continue;
			}
			AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032476352) + text + EncodedStringTable.LookupString(-2032525202), PropertyName, value, this.GetFormatHint()));
			return false;
		}
		// Reached only when every piece parsed, so the property is never set to a partial list.
		property.SetValue(target, list);
		return true;
	}

	private string GetFormatHint()
	{
		return string.Format(EncodedStringTable.LookupString(-2032476630), PropertyEditorBase.ShortName, PropertyEditorBase.Separators);
	}

	public override string DescribeValue(object target, PropertyInfo property)
	{
		if (property.GetValue(target) != null)
		{
			return PropertyName + EncodedStringTable.LookupString(-2032523668) + this.GetFormatHint();
		}
		return EncodedStringTable.LookupString(-2032524322);
	}
}
