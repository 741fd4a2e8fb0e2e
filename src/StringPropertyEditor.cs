/*
 * Edits and shows a string property through reflection. The input text is stored as is, and the
 * display shows the name, a separator and the value, or fixed text for null.
 */
using System.Reflection;

internal sealed class StringPropertyEditor : PropertyEditorBase
{
    public StringPropertyEditor(string name, string description) : base(name, description)
    {
    }

    public override bool SetPropertyValue(object target, PropertyInfo property, string value)
    {
        // There is no parsing or validation, so it always reports success.
        property.SetValue(target, value);
        return true;
    }
    
    public override string FormatPropertyValue(object target, PropertyInfo property)
    {
        object value = property.GetValue(target);
        
        if (value == null)
        {
            return EncodedStringTable.LookupString(-2032524322);
        }
        
        return DisplayName + EncodedStringTable.LookupString(-2032523668) + ListUtil.ToDisplayString(value);
    }
}
