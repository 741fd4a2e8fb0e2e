using SkiaSharp;

/// <summary>Names callers use for members that exist under other names.</summary>
public abstract partial class CommandBase
{
    /// <summary>The command's identifying code.</summary>
    public string GetCommandId() => Code();

    public string GetKey() => Code();

    public string GetCaption() => Caption();

    public KeyService.FKey GetKeyboardShortCut() => Shortcut();

    public SKBitmap? GetIcon(int size) => GetPreviewImage(size);
}
