using SkiaSharp;

public abstract partial class CommandBase
{
    /// <summary>Replaces the command's icon (toggle commands swap it with their state).</summary>
    public void __nd3d37e4de933904bf7866428(SKBitmap image) => SetPreviewImage(image);
}
