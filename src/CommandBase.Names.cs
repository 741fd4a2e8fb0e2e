using SkiaSharp;

/// <summary>Names callers use for members that exist under other names.</summary>
public abstract partial class CommandBase
{
    /// <summary>The command's id, its name (as FindCommandById and the toolbars match it).</summary>
    public string GetCommandId() => Name();

    public string GetKey() => Code();

    public string GetCaption() => Caption();

    public KeyService.FKey GetKeyboardShortCut() => Shortcut();

    public SKBitmap? GetIcon(int size) => GetPreviewImage(size);
}
