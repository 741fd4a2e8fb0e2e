/*
 * Property converter that binds a property to an enum type. Matches parses user text as a member
 * of EnumType and stores it on the target object through reflection, reporting a failed parse with
 * AppHost.ShowMessage. FormatValue lists the key followed by every name in the enum. The
 * constructor sets EnumType, which both methods need; MultiSelect is stored from the constructor's
 * flag but not read here.
 */
using System;
using System.Reflection;

internal sealed class ChoiceAttribute : PropertyConverter
{
    Type enumType;
    
    public Type EnumType
    {
        get
        {
            return enumType;
        }
        set
        {
            enumType = value;
        }

    }

    bool multiSelect;

    public bool MultiSelect
    {
        get
        {
            return multiSelect;
        }
        set
        {
            multiSelect = value;
        }

    }

    public ChoiceAttribute(string name, string menuPath, Type ftype, bool fstring = false) : base(name, menuPath)
    {
        EnumType = ftype;
        MultiSelect = fstring;
    }

    /// <summary>
    /// Enum.Parse accepts member names, case-sensitively, or numeric strings. An undefined number
    /// still parses, while an unknown or empty name throws ArgumentException and an out-of-range
    /// number throws OverflowException. Null input throws ArgumentNullException, which is also
    /// caught because it derives from ArgumentException.
    /// </summary>
    public override bool Matches(object obj, PropertyInfo property, string input)
    {
        object enumRst = null;
        try
        {
            enumRst = Enum.Parse(EnumType, input);
        }
        catch (Exception ex) when (ex is ArgumentException || ex is OverflowException)
        {
            enumRst = null;
        }
        if (enumRst == null)
        {
            AppHost.ShowMessage(string.Format(ResourceStrings.GetString(1582527084), this.Key, input));

            return false;
        }

        property.SetValue(obj, enumRst);

        return true;
    }

    /// <summary>
    /// Apart from the null check, the current value is not shown. The text is built from the key
    /// and each enum name followed by a separator, and RemoveLastChars with 1 is applied before the
    /// closing resource string.
    /// </summary>
    public override string FormatValue(object obj, PropertyInfo property)
    {
        var pval = property.GetValue(obj);

        if (pval == null)
        {
            return ResourceStrings.GetString(1582527041);
        }

        string defaultStr = this.Key + ResourceStrings.GetString(1582527018);

        foreach (var j in Enum.GetValues(EnumType))
        {
            defaultStr = defaultStr + j.ToString() + ResourceStrings.GetString(1582527197);
        }

        defaultStr = StringUtils.RemoveLastChars(defaultStr, 1) + ResourceStrings.GetString(1582503700);
        return defaultStr;
    }
}
