/*
 * Abstract base for named expressions. Subclasses supply formatting, variable collection and
 * matching. The base keeps a source name and a label and builds a one-line description from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public abstract class Expression
{
	private string source;

	private string label;

	public abstract string Format(string mySimpleType, CultureInfo culture);

	public abstract void AddVariables(List<string> names, List<double> defaultValues);

	// The name some callers use for the step above.
	public void CollectValues(List<string> names, List<double> defaultValues) => AddVariables(names, defaultValues);

	public abstract bool MatchesExpression(Expression other);

	public Expression(string name)
	{
		// A name starting with '$' is kept as given; any other name gets a looked-up prefix. A
		// null name throws here.
		if (name.StartsWith('$'))
		{
			SetSource(name);
		}
		else
		{
			SetSource(EncodedStringTable.LookupString(-2032469748) + name);
		}
	}

	public string GetSource()
	{
		return source;
	}

	public void SetSource(string value)
	{
		source = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public virtual string Describe()
	{
		// The result is the description followed by the platform line ending.
		return BuildDescription() + Environment.NewLine;
	}

	public virtual string BuildDescription()
	{
		// Joins the source, looked-up separators, the invariant-culture output of Format and the
		// label, in this fixed order. A null label or source concatenates as empty.
		string[] array = new string[6]
		{
			GetSource(),
			EncodedStringTable.LookupString(-2032504282),
			Format(EncodedStringTable.LookupString(-2032476925), CultureInfo.InvariantCulture),
			EncodedStringTable.LookupString(-2032509674),
			GetLabel(),
			EncodedStringTable.LookupString(-2032504274)
		};
		return string.Concat(array);
	}
}
