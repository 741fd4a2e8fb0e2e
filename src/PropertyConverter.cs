/*
 * Abstract attribute that holds a key and a value string, and leaves subclasses to decide whether
 * text matches a property and how to format a property's value.
 */
using System;
using System.Reflection;

internal abstract class PropertyConverter : Attribute
{
    private string keyField;
    private string valueField;
    public abstract bool Matches(object instance, PropertyInfo property, string text);
    public abstract string FormatValue(object instance, PropertyInfo property);

    public PropertyConverter(string key, string value)
    {
        Key = key;
        Value = value;
    }

    /// <summary>
    /// Both separators are static and not readonly, so changing one affects every converter at
    /// once.
    /// </summary>
    public static char PairSeparator = ';';
    public static char ValueSeparator = ',';

    public string Key
    {
        get { return keyField; }
        set { keyField = value; }
    }

    /// <summary>The property's name (the key of the stored key=value pair).</summary>
    protected string PropertyName => Key;

    public string Value
    {
        get { return valueField; }
        set { valueField = value; }
    }
}
