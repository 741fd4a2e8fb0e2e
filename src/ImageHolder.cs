/// <summary>
/// A GL texture made from a bitmap: GlTexture under the name most of the UI uses, with the member names
/// those callers use. Bind/Unbind draw with it, End (and Dispose) delete the GL texture.
/// </summary>
public partial class ImageHolder : GlTexture, System.IDisposable
{
    public ImageHolder(string name)
        : base(name)
    {
    }

    public ImageHolder(SkiaSharp.SKBitmap bitmap, string name)
        : base(bitmap, name)
    {
    }

    /// <summary>True once the GL texture exists.</summary>
    public bool IsLoaded()
    {
        return HasHandle();
    }

    /// <summary>Takes the bitmap's pixels; they are uploaded at the next Bind.</summary>
    public void Load(SkiaSharp.SKBitmap bitmap)
    {
        LoadBitmap(bitmap);
    }

    public void SetBitmap(SkiaSharp.SKBitmap bitmap)
    {
        LoadBitmap(bitmap);
    }

    public int GetTextureWidth()
    {
        return GetWidth();
    }

    public int GetTextureHeight()
    {
        return GetHeight();
    }

    /// <summary>Uploads pending pixels if needed and binds the texture; blend turns on alpha blending.</summary>
    public void Bind(bool blend)
    {
        Apply(blend);
    }

    public void BindTarget(bool blend)
    {
        Apply(blend);
    }

    public void UnbindTarget()
    {
        Unbind();
    }

    /// <summary>Binds the texture for a model draw (MeshModel.Draw); blend turns on alpha blending.</summary>
    public void BeginPass(bool blend)
    {
        Apply(blend);
    }

    public void EndPass()
    {
        Unbind();
    }

    /// <summary>Deletes the GL texture; the next Bind creates a new one.</summary>
    public void End()
    {
        Suspend();
    }

    public void Dispose()
    {
        Suspend();
    }
}
