/// <summary>
/// A text input with a caption (TextInputControl); the value is the text.
/// </summary>
public interface IValueEditor : ICaptionedItem
{
}

/// <summary>
/// The other names the panels use for IValueEditor members.
/// </summary>
public static class IValueEditorExtensions
{
    public static string GetText(this IValueEditor editor) => editor.GetValue() as string ?? string.Empty;

    public static void SetText(this IValueEditor editor, string text) => editor.SetValue(text);

    public static string GetEditorText(this IValueEditor editor) => editor.GetText();

    public static void SetEditorText(this IValueEditor editor, string text) => editor.SetValue(text);
}
