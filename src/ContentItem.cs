using SkiaSharp;

/// <summary>
/// One block of a ContentPanel (text, icon, bitmap): it measures itself for the panel width and
/// draws into the rectangle the panel gives it. MeasuredSize caches the measured size.
/// </summary>
internal abstract class ContentItem
{
    public SKSize MeasuredSize = SKSize.Empty;

    /// <summary>The measured size (MeasuredSize) under the name the icon label uses.</summary>
    protected ref SKSize cachedSize => ref MeasuredSize;

    public abstract void Draw(ContentPanel panel, SKCanvas canvas, SKRect bounds);

    public abstract SKSize Measure(ContentPanel panel);
}
