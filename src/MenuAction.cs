using SkiaSharp;

/// <summary>
/// An entry of a command's drop-down menu (recent files, external programs): the text shown, the
/// value passed back when it is chosen and an optional icon. Caption, ItemValue and IconImage are the names
/// older commands use for Text, Value and Icon (MenuAction in those files is this type).
/// </summary>
public sealed class MenuAction
{
    public string Text { get; set; } = string.Empty;

    public string Value { get; set; } = string.Empty;

    public SKBitmap Icon { get; set; }

    public SKBitmap IconImage
    {
        get => Icon;
        set => Icon = value;
    }

    public string Caption
    {
        get => Text;
        set => Text = value;
    }

    public string ItemValue
    {
        get => Value;
        set => Value = value;
    }

    public override string ToString() => Text;
}
