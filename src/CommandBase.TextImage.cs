using SkiaSharp;

/// <summary>Names the command constructors use for the label, tooltip and icon setters.</summary>
public abstract partial class CommandBase
{
    /// <summary>The text shown on the command's button.</summary>
    public void SetText(string text) => SetLabel(text);

    public void SetToolTip(string tooltip) => SetTooltip(tooltip);

    /// <summary>
    /// Sets the command's icon from the themed image of that name; a name the image source does not
    /// know leaves the icon as it was.
    /// </summary>
    public void SetImage(string imageName)
    {
        if (string.IsNullOrEmpty(imageName) || AppHost.GetImageLoader() == null)
            return;
        SKBitmap image = AppHost.GetImageLoader().__nef9587a93d9f7657812c6eae(imageName, ThemeConfig.IsDarkTheme);
        if (image != null)
            SetPreviewImage(image);
    }

    public void SetImage(SKBitmap image) => SetPreviewImage(image);
}

public abstract partial class CommandBase
{
}
