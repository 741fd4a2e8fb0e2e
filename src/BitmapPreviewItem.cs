using System;
using SkiaSharp;

/// <summary>
/// A picture in a tooltip preview (PreviewRenderer): drawn at its own size, or scaled down with its
/// aspect ratio kept when it is wider than the preview's content width.
/// </summary>
internal sealed class BitmapPreviewItem : DrawableBase
{
    private readonly SKBitmap image;

    public BitmapPreviewItem(SKBitmap image)
    {
        this.image = image;
    }

    public SKBitmap GetImage()
    {
        return image;
    }

    public override SKSize MeasureSize(PreviewRenderer renderer)
    {
        if (cachedSize != SKSize.Empty)
        {
            return cachedSize;
        }
        if (image == null || image.Width == 0)
        {
            cachedSize = new SKSize(0f, 0f);
            return cachedSize;
        }
        float width = Math.Min(image.Width, renderer.GetContentWidth());
        cachedSize = new SKSize(width, image.Height * width / image.Width);
        return cachedSize;
    }

    public override void Draw(PreviewRenderer renderer, SKCanvas canvas, SKRect bounds)
    {
        if (image == null)
        {
            return;
        }
        SKSize size = MeasureSize(renderer);
        canvas.DrawBitmap(image, new SKRect(bounds.Left, bounds.Top, bounds.Left + size.Width, bounds.Top + size.Height));
    }
}
