/*
 * Edits a bool property through reflection. bool.TryParse accepts only true or false, in any
 * letter case. On a failed parse it logs the display name and raw text, leaves the property
 * unchanged and returns false.
 */
using FCore;
using FCore.fcode.whitelabel_settings.axtra;
using FCore.mws2d;
using FCore.objects;
using FCore.printers;
using FCore.printers.settings;
using FCore.printers.settings.liquid;
using FCore.printers.settings.sla;
using System.Reflection;

internal sealed class BoolPropertyEditor : PropertyEditorBase
{
    public BoolPropertyEditor(string name, string description) : base(name, description)
    {
    }

    public override bool ParseValue(object target, PropertyInfo pi, string value)
    {
        if (!bool.TryParse(value, out var parsed))
        {
            AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032524411), DisplayName, value));
            return false;
        }

        pi.SetValue(target, parsed);
        return true;
    }

    public override string FormatValue(object target, PropertyInfo pi)
    {
        object value = pi.GetValue(target);
        if (value == null)
        {
            // A null value gives fixed text in place of the name-and-value form.
            return EncodedStringTable.LookupString(-2032524322);
        }

        return DisplayName + EncodedStringTable.LookupString(-2032523668) + value;
    }
}
