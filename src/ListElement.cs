/*
 * Base for named list entries whose subclasses supply value formatting, numeric export and
 * copying; the base enforces a leading $ on each name and renders an entry as one comma-separated
 * text line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public abstract partial class ListElement
{
	private string name;

	private string description;

	public abstract string FormatValue(string format, CultureInfo culture);

	public abstract void AppendValues(List<string> names, List<double> values);

	public abstract bool CopyFrom(ListElement other);

	/// <summary>The names callers use for AppendValues and CopyFrom.</summary>
	public void CollectValues(List<string> names, List<double> values) => AppendValues(names, values);

	/// <summary>
	/// Returns the result of CopyFrom, so a match also overwrites this element's value.
	/// </summary>
	public bool ContainsNode(ListElement other) => CopyFrom(other);

	public ListElement(string name)
	{
		// A $ is added only when absent: "speed" becomes "$speed" and "$speed" is kept. A null
		// name throws at StartsWith.
		if (!name.StartsWith('$'))
		{
			SetName("$" + name);
		}
		else
		{
			SetName(name);
		}
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	public virtual string ToTreeString()
	{
		return BuildText() + Environment.NewLine;
	}

	public virtual string BuildText()
	{
		// Yields name,value,description followed by a trailing comma. The date format is passed to
		// every subclass, but BooleanItem ignores it.
		string[] parts = new string[6]
		{
			GetName(),
			",",
			FormatValue("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
			",",
			GetDescription(),
			","
		};
		return string.Concat(parts);
	}
}
