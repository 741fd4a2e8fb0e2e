/*
 * Holds RGBA-style pixel data on the CPU and uploads it to an OpenGL texture on demand. LoadBitmap
 * or LoadRaw stage the pixels and mark the texture dirty. Apply then uploads through Begin when
 * there is no handle yet or the data is dirty, sets blending and binds the texture. Begin drops
 * the CPU copy once it is uploaded. Suspend deletes the GPU texture, so the next Apply creates a
 * new handle. Unbind clears the binding and turns blending off.
 */
using OpenTK.Mathematics;

public class GlTexture : ILifecycle
{
	protected string name;

	private bool smoothing = true;

	private bool pixelated;

	/// <summary>
	/// -1 means no GPU texture exists. HasHandle, Apply and Suspend all test for this value.
	/// </summary>
	protected int textureId = -1;

	private int width;

	private int height;

	/// <summary>
	/// Set by the load methods and Finish; while set, the next Apply re-runs Begin.
	/// </summary>
	private bool dirty;

	private byte[] pixels;

	private BufferFlags format;

	public GlTexture(string name)
	{
		// Both constructors turn smoothing off, overriding the field's default of true, so Begin's
		// filter choice then depends on the pixelated flag.
		SetSmoothing(false);
		this.name = name;
	}

	public GlTexture(SkiaSharp.SKBitmap bitmap, string name)
	{
		SetSmoothing(false);
		this.name = name;
		LoadBitmap(bitmap);
	}

	protected bool GetSmoothing()
	{
		return smoothing;
	}

	protected void SetSmoothing(bool value)
	{
		smoothing = value;
	}

	protected bool IsPixelated()
	{
		return pixelated;
	}

	protected void SetPixelated(bool value)
	{
		pixelated = value;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	private bool IsDirty()
	{
		return dirty;
	}

	private void SetDirty(bool value)
	{
		dirty = value;
	}

	protected byte[] GetPixels()
	{
		return pixels;
	}

	protected void SetPixels(byte[] value)
	{
		pixels = value;
	}

	public void Begin()
	{
		// The handle is created lazily on the first upload and is reused on later uploads until
		// Suspend deletes it.
		if (textureId == -1)
		{
			textureId = AppHost.GetGlDrawSink().GenTexture();
		}
		AppHost.GetGlDrawSink().BindTexture(DrawBatch.Texture2D, textureId);
		// Smoothing takes priority over the pixelated flag. Only the smoothing branch is followed
		// by mipmap generation after the upload.
		if (GetSmoothing())
		{
			AppHost.GetGlDrawSink().SetTexParameter(DrawBatch.Texture2D, VertexRange.TextureMinFilter, 9987);
			AppHost.GetGlDrawSink().SetTexParameter(DrawBatch.Texture2D, VertexRange.TextureMagFilter, 9729);
		}
		else if (IsPixelated())
		{
			AppHost.GetGlDrawSink().SetTexParameter(DrawBatch.Texture2D, VertexRange.TextureMinFilter, 9728);
			AppHost.GetGlDrawSink().SetTexParameter(DrawBatch.Texture2D, VertexRange.TextureMagFilter, 9728);
		}
		else
		{
			AppHost.GetGlDrawSink().SetTexParameter(DrawBatch.Texture2D, VertexRange.TextureMinFilter, 9729);
			AppHost.GetGlDrawSink().SetTexParameter(DrawBatch.Texture2D, VertexRange.TextureMagFilter, 9729);
		}
		// The internal format is always RGBA, and the source layout comes from the format chosen
		// when the pixels were loaded.
		AppHost.GetGlDrawSink().TexImage2D<byte>(DrawBatch.Texture2D, 0, VertexLayout.Rgba, GetWidth(), GetHeight(), 0, format, BufferAccess.UnsignedByte, GetPixels());
		AppHost.GetGlDrawSink().GetGlError();
		if (GetSmoothing())
		{
			AppHost.GetGlDrawSink().GenerateMipmap(FenceHandle.Texture2D);
		}
		AppHost.GetGlDrawSink().BindTexture(DrawBatch.Texture2D, 0);
		// The pixels are released after the upload and the dirty flag is cleared, so Apply skips
		// uploading until the next load or Finish.
		SetPixels(null);
		SetDirty(false);
	}

	public bool HasHandle()
	{
		return textureId != -1;
	}

	public void LoadBitmap(SkiaSharp.SKBitmap bitmap)
	{
		// The bytes are read from the vertically flipped bitmap; the second FlipVertical call at
		// the end flips the bitmap again.
		BitmapHelpers.FlipVertical(bitmap);
		SetPixels(BitmapHelpers.GetPixelBytes(bitmap, false));
		// Colour types other than the three handled below keep the Bgra format.
		format = BufferFlags.Bgra;
		if (bitmap.Info.ColorType == SkiaSharp.SKColorType.Bgra8888)
		{
			format = BufferFlags.Rgba;
			// Swaps bytes 0 and 2 of each 4-byte pixel, so B,G,R,A = 10,20,30,255 becomes
			// 30,20,10,255 and can be sent as Rgba.
			for (int i = 0; i < GetPixels().Length / 4; i++)
			{
				int red = i * 4;
				int blue = i * 4 + 2;
				byte swap = GetPixels()[red];
				GetPixels()[red] = GetPixels()[blue];
				GetPixels()[blue] = swap;
			}
		}
		else if (bitmap.Info.ColorType == SkiaSharp.SKColorType.Rgba8888)
		{
			format = BufferFlags.Rgba;
		}
		else if (bitmap.Info.ColorType == SkiaSharp.SKColorType.Gray8)
		{
			format = BufferFlags.Luminance;
		}
		SetHeight(bitmap.Height);
		SetWidth(bitmap.Width);
		SetDirty(true);
		BitmapHelpers.FlipVertical(bitmap);
	}

	public void LoadRaw(byte[] data, int width, int height, BufferFlags pixelFormat)
	{
		SetWidth(width);
		SetHeight(height);
		format = pixelFormat;
		// The caller's array is stored by reference, so the BGRA swap below rewrites that same
		// array in place.
		SetPixels(data);
		if (pixelFormat == BufferFlags.Bgra)
		{
			format = BufferFlags.Rgba;
			for (int i = 0; i < GetPixels().Length / 4; i++)
			{
				int red = i * 4;
				int blue = i * 4 + 2;
				byte swap = GetPixels()[red];
				GetPixels()[red] = GetPixels()[blue];
				GetPixels()[blue] = swap;
			}
		}
		SetDirty(true);
	}

	/// <summary>
	/// Uploads first when needed; blending uses source alpha against one minus source alpha, and
	/// the texture is left bound for drawing.
	/// </summary>
	public void Apply(bool blend)
	{
		if (textureId == -1 || IsDirty())
		{
			Begin();
		}
		if (blend)
		{
			AppHost.GetGlDrawSink().EnableCapability(BufferBinding.Blend);
			AppHost.GetGlDrawSink().BlendFunc(LinePoint.SrcAlpha, LinePoint.OneMinusSrcAlpha);
		}
		else
		{
			AppHost.GetGlDrawSink().DisableCapability(BufferBinding.Blend);
		}
		AppHost.GetGlDrawSink().BindTexture(DrawBatch.Texture2D, textureId);
	}

	public void Unbind()
	{
		AppHost.GetGlDrawSink().BindTexture(DrawBatch.Texture2D, 0);
		AppHost.GetGlDrawSink().DisableCapability(BufferBinding.Blend);
	}

	/// <summary>
	/// Forces the next Apply to run Begin again.
	/// </summary>
	public void Finish()
	{
		SetDirty(true);
	}

	public void Suspend()
	{
		if (textureId != -1)
		{
			AppHost.GetGlDrawSink().DeleteTexture(textureId);
			textureId = -1;
		}
	}
}
