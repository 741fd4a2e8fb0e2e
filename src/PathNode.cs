/*
 * A list element for a path. It holds a path string, a value type and child elements, and hands
 * value gathering and copying on to its children. The constructor adds a resource-string prefix to
 * the path when it is missing. ToString and ToTreeString build a path attribute from resource
 * strings, and the tree form recurses into the children.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class PathNode : ListElement
{
	private string _path;
	private List<ListElement> _children;
	private Type _valueType;

	public PathNode(string name, string path, Type valueType, List<ListElement> children) : base(name)
	{
		// The prefix is added at most once; a path that already starts with it is kept as given.
		if (!path.StartsWith(ResourceStrings.GetString(1582536906)))
		{
			path = ResourceStrings.GetString(1582536906) + path;
		}
		this.SetPath(path);
		this.SetDescription(ResourceStrings.GetString(1582490916));
		this.SetValueType(valueType);
		this.SetChildren(children);
	}

	public string GetPath()
	{
		return this._path;
	}

	public void SetPath(string path)
	{
		this._path = path;
	}

	public List<ListElement> GetChildren()
	{
		return this._children;
	}

	public void SetChildren(List<ListElement> children)
	{
		this._children = children;
	}

	public Type GetValueType()
	{
		return this._valueType;
	}

	public void SetValueType(Type valueType)
	{
		this._valueType = valueType;
	}

	public override string FormatValue(string indentChars, CultureInfo culture)
	{
		return this.GetPath();
	}

	public override string ToString()
	{
		return this.GetName() + ResourceStrings.GetString(1582503020) + this.FormatPathAttribute();
	}

	private string FormatPathAttribute()
	{
		string text = string.Empty;
		// A null or empty path gives empty attribute text, so ToString ends with the name and
		// separator only.
		if (!string.IsNullOrEmpty(this.GetPath()))
		{
			text = ResourceStrings.GetString(1582491097) + this.GetPath() + ResourceStrings.GetString(1582491083) + this.GetPath() + ResourceStrings.GetString(1582503700);
		}
		return text;
	}

	public override string ToTreeString()
	{
		string text = this.FormatPathAttribute() + Environment.NewLine;
		// Each child's tree text follows the same resource-string prefix; a null children list
		// throws here.
		foreach (ListElement child in this.GetChildren())
		{
			text = text + ResourceStrings.GetString(1582491126) + child.ToTreeString();
		}
		return text;
	}

	/// <summary>
	/// Adds no values of its own, only the children's, in child order.
	/// </summary>
	public override void AppendValues(List<string> names, List<double> values)
	{
		foreach (ListElement child in this.GetChildren())
		{
			child.AppendValues(names, values);
		}
	}

	public override bool CopyFrom(ListElement node)
	{
		// Stops at the first child whose CopyFrom returns true; returns false when none does or
		// the list is empty.
		foreach (ListElement child in this.GetChildren())
		{
			if (child.CopyFrom(node))
			{
				return true;
			}
		}
		return false;
	}
}
