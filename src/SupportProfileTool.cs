using System;
using SkiaSharp;
using FCore.pelleria;

/// <summary>
/// Start-up tool that shows the product media (title and picture) that came with the support
/// profiles, opened at start when product media is present.
/// </summary>
internal sealed class SupportProfileTool : IPreviewProvider
{
    private readonly ISceneNode node;
    private readonly ProductMediaDto media;
    private string name;
    private SKBitmap bitmap;
    private Type type;
    private bool ready;

    public SupportProfileTool(ISceneNode node, ProductMediaDto media)
    {
        this.node = node;
        this.media = media;
        name = media == null ? string.Empty : media.Title;
        type = typeof(SupportProfileTool);
    }

    public ProductMediaDto GetMedia()
    {
        return media;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    /// <summary>The media picture, decoded on first use.</summary>
    public SKBitmap GetBitmap()
    {
        if (bitmap == null && media != null)
        {
            bitmap = media.DecodeBitmap();
        }
        return bitmap;
    }

    public void SetBitmap(SKBitmap value)
    {
        bitmap = value;
    }

    public Type GetType2()
    {
        return type;
    }

    public void SetType(Type value)
    {
        type = value;
    }

    public bool IsReady()
    {
        return ready;
    }

    public void SetReady(bool value)
    {
        ready = value;
    }

    public void Release()
    {
        bitmap?.Dispose();
        bitmap = null;
    }

    /// <summary>Drops the decoded picture so the next GetBitmap decodes it again.</summary>
    public void Invalidate()
    {
        Release();
    }

    public void Dispose()
    {
        Release();
    }
}
