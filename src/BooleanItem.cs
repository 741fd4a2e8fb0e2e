/*
 * Wraps a named boolean as a list element that displays as True or False and exports to numeric
 * collections as 1 or 0.
 */
using System.Collections.Generic;
using System.Globalization;

sealed class BooleanItem : ListElement
{
	private bool flag;

	public BooleanItem(string name, bool value)
		: base(name)
	{
		SetFlag(value);
		SetDescription("bool");
	}

	public bool GetFlag()
	{
		return flag;
	}

	public void SetFlag(bool value)
	{
		flag = value;
	}

	public override string FormatValue(string format, CultureInfo culture)
	{
		return GetFlag().ToString();
	}

	public override void AppendValues(List<string> names, List<double> values)
	{
		names.Add(GetName());
		values.Add(GetFlag() ? 1 : 0);
	}

	public override bool CopyFrom(ListElement other)
	{
		// Copying succeeds only when both the name and the runtime type match, so a same-named
		// element of another kind is left unchanged and false is returned.
		if (!other.GetName().Equals(GetName()))
		{
			return false;
		}
		if (!other.GetType().Equals(GetType()))
		{
			return false;
		}
		SetFlag(((BooleanItem)other).GetFlag());
		return true;
	}
}
