using SkiaSharp;


/// <summary>
///     Base of an element that measures and draws itself.
/// </summary>
abstract class DrawableBase
{
    /// <summary>
    /// The measured size, cached by MeasureSize; SKSize.Empty (zero width and height) until measured.
    /// </summary>
    public SKSize cachedSize = SKSize.Empty;

    public SKSize CachedSize { get => cachedSize; set => cachedSize = value; }

    /// <summary>
    ///     Measures the size of the element.
    /// </summary>
    /// <param name="p_graphics">The renderer used for the layout.</param>
    public abstract SKSize MeasureSize(PreviewRenderer p_graphics);

    /// <summary>
    ///     Draws the contents of the element on the specified <see cref="SKCanvas"/>.
    /// </summary>
    /// <param name="p_graphics">The renderer used for the layout.</param>
    /// <param name="p_canvas">SkiaSharp drawing surface.</param>
    /// <param name="p_suggestedBounds">The suggested bounds for size.</param>
    public abstract void Draw(PreviewRenderer p_graphics, SKCanvas p_canvas, SKRect p_suggestedBounds);
}
