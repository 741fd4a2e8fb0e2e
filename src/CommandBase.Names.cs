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

    /// <summary>The command's icon at the given size.</summary>
    public SKBitmap? __nccf2f40c843548150b329749(int? size = null) => GetPreviewImage(size);

    /// <summary>The command's keyboard shortcut (FKey.None when there is none).</summary>
    public KeyService.FKey __n7d217df9f1cdb17b11b91b83() => Shortcut();
}
