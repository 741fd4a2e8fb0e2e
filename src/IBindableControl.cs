using System.Windows.Forms;

/// <summary>
/// A panel control whose value can be saved and restored as text or bound to a property of the
/// same name as the control's label. The controls that implement it name these members in their
/// own way (ReadValueText, GetValueText, GetIndexText...); the extensions below reach each
/// control's own member.
/// </summary>
public interface IBindableControl
{
}

/// <summary>
/// Value access for IBindableControl, by the names the panels use.
/// </summary>
public static class IBindableControlExtensions
{
    private static readonly string[] LabelNames = { "GetLabel" };
    private static readonly string[] SuppressedNames = { "IsSuppressed" };
    // The text box (ExtendedTextBox, the panels' named text item) reads and sets its text as Caption.
    private static readonly string[] GetTextNames = { "ReadValueText", "GetValueText", "GetIndexText", "GetSelectedIndexText", "Caption" };
    private static readonly string[] SetTextNames = { "SetValueFromText", "SetIndexFromText", "SetSelectedFromText", "SetSelectedIndexText", "Caption" };
    private static readonly string[] GetValueNames = { "GetValueObject", "GetValue", "GetIndexObject", "GetSelectedValue", "GetSelectedObject", "GetValueBoxed" };
    private static readonly string[] SetValueNames = { "UpdateValue", "SetValue", "SetIndexObject", "SetSelectedObject", "SetValueBoxed" };

    /// <summary>The control's label (its Name when it has no label of its own).</summary>
    public static string GetLabel(this IBindableControl control)
    {
        if (ControlCalls.Has(control, LabelNames[0]))
        {
            return ControlCalls.Call<string>(control, LabelNames);
        }
        return (control as Control)?.Name ?? string.Empty;
    }

    /// <summary>True when the control is left out of saving and restoring.</summary>
    public static bool IsChecked(this IBindableControl control)
    {
        return ControlCalls.Has(control, SuppressedNames[0]) && ControlCalls.Call<bool>(control, SuppressedNames);
    }

    /// <summary>The value as text, for saving.</summary>
    public static string GetValueAsText(this IBindableControl control) => ControlCalls.Call<string>(control, GetTextNames);

    /// <summary>Restores the value from saved text.</summary>
    public static void SetValueAsText(this IBindableControl control, string text) => ControlCalls.Call(control, SetTextNames, text);

    public static object GetValue(this IBindableControl control) => ControlCalls.Call(control, GetValueNames);

    public static void SetValue(this IBindableControl control, object value) => ControlCalls.Call(control, SetValueNames, value);
}
