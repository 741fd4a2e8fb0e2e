/*
 * Keeps one layer image as a pixelated BGRA texture and draws it as a flat plane centered at a
 * given height. The constructor and UpdateData upload the pixels. DrawGrid binds the texture and
 * draws the sprite; unless drain mode is on, it also overlays a per-pixel grid and a selection
 * outline. ComputeStatistics counts the bytes of a pixel buffer into a SliceMetrics. The handle
 * reserved at construction is passed to the layer sprite draw in drain mode, and MatchesHandle
 * compares against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SkiaSharp;

/// <summary>
/// Texture of a layer image drawn as a plane in the viewport.
/// </summary>
internal sealed class GridCell2 : GlTexture
{
	public SKColor Color;

	private Vector2 bottomLeft;

	private Vector2 bottomRight;

	private Vector2 topRight;

	private Vector2 topLeft;

	private uint handle;

	private bool highlighted;

	public int Index = -1;

	public bool showBorder = true;

	/// <summary>
	/// Width and height are set before LoadRaw so the upload uses the right size; the texture name
	/// is a resource string followed by the index.
	/// </summary>
	public GridCell2(int width, int height, byte[] imageData, int index, SKColor color, bool border) : base(string.Concat(ResourceStrings.GetString(1582537967), index.ToString()))
	{
		SetSmoothing(false);
		SetWidth(width);
		SetHeight(height);
		this.Index = index;
		SetPixelated(true);
		this.Color = color;
		this.showBorder = border;
		SetHandle(AppSettings.ReserveNextId(1));
		LoadRaw(imageData, width, height, BufferFlags.Bgra);
	}

	public uint GetHandle()
	{
		return this.handle;
	}

	public void SetHandle(uint a)
	{
		this.handle = a;
	}

	public bool IsHighlighted()
	{
		return this.highlighted;
	}

	/// <summary>
	/// Highlights this image.
	/// </summary>
	public void Highlight()
	{
		this.highlighted = true;
	}

	public void Unhighlight()
	{
		this.highlighted = false;
	}

	public bool MatchesHandle(uint id)
	{
		return GetHandle().Equals(id);
	}

	/// <summary>
	/// Skips the upload when no texture exists. Otherwise it stores the second argument as Index
	/// and loads the new bytes at the size fixed at construction, so imageData must match that
	/// width and height.
	/// </summary>
	public void UpdateData(byte[] imageData, int width, SKColor color, bool padding)
	{
		if (base.textureId == -1)
		{
			return;
		}
		this.Index = width;
		this.Color = color;
		this.showBorder = padding;
		LoadRaw(imageData, GetWidth(), GetHeight(), BufferFlags.Bgra);
	}

	/// <summary>
	/// Draws this image as a plane at the given height.
	/// </summary>
	/// <param name="z_offset">Height over the build table.</param>
	/// <param name="flippedX">True if the model is flippedX.</param>
	/// <param name="flippedY">True if the model is flippedY.</param>
	/// <param name="scaleX">Width of the plane.</param>
	/// <param name="scaleZ">Height of the plane.</param>
	public void DrawGrid(float z_offset, bool flippedX, bool flippedY, float scaleX, float scaleZ, bool skip)
	{
		// The Y flag is inverted first, so a caller's flippedY of false gives signY -1 and a
		// mirrored height, while true gives +1.
		flippedY = !flippedY;
		float width = scaleX;
		float height = scaleZ;
		float signY = (float)((!flippedY) ? 1 : (-1));
		float signX = (float)((!flippedX) ? 1 : (-1));
		Apply(true);
		Vector3 move = new Vector3(0f, 0f, z_offset);
		if (AppSettings.IsDrainEnabled)
		{
			PlaneDrawer.DrawSpriteLayer(move, signX * width, signY * height, Vector3.UnitZ, GetHandle());
		}
		else
		{
			PlaneDrawer.DrawSprite(move, signX * width, signY * height, Vector3.UnitZ);
		}
		Unbind();
		// The corners are kept at half the width and half the height around the origin, matching
		// the sprite drawn at move.
		this.bottomLeft = new Vector2((float)(-1) * width / 2f, (float)(-1) * height / 2f);
		this.bottomRight = new Vector2(width / 2f, (float)(-1) * height / 2f);
		this.topRight = new Vector2(width / 2f, height / 2f);
		this.topLeft = new Vector2((float)(-1) * width / 2f, height / 2f);
		if (!AppSettings.IsDrainEnabled)
		{
			if (AppSettings.ViewMode == ShadingMode.Pixels || AppSettings.ViewMode == ShadingMode.Slices)
			{
				float sizeMin = AppSettings.GetSelectedMachine().SizeX * 1.5f * AppSettings.MinScale;
				float iW = width / GetWidth();
				float iH = height / GetHeight();
				// step is the table-derived size measured in pixels. For example, a width of 100
				// over 1000 pixels gives iW 0.1, and a sizeMin of 15 gives a step of 150, which is
				// under 250, so a line is drawn for every pixel column and row.
				float step = sizeMin / iW;
				int stepW = 0;
				if (step < 250f)
				{
					stepW = 1;
				}
				if (stepW > 0)
				{
					ScaleCache.Shutdown();
					for (int x = 0; x < GetWidth(); x += stepW)
					{
						// The lines are lifted 0.001 above the plane's height.
						ContourRenderer.DrawLine(new Vector3(this.bottomLeft.X + (float)x * iW, this.bottomLeft.Y, z_offset + 0.001f), new Vector3(this.bottomLeft.X + (float)x * iW, this.topLeft.Y, z_offset + 0.001f), BitmapHelpers.ToNormalizedColor(new SKColor(100, 100, 100)));
					}
					for (int y = 0; y < GetHeight(); y += stepW)
					{
						ContourRenderer.DrawLine(new Vector3(this.bottomLeft.X, this.bottomLeft.Y + (float)y * iH, z_offset + 0.001f), new Vector3(this.bottomRight.X, this.bottomLeft.Y + (float)y * iH, z_offset + 0.001f), BitmapHelpers.ToNormalizedColor(new SKColor(100, 100, 100)));
					}
					ScaleCache.Initialize();
				}
			}
			if (this.highlighted)
			{
				// The outline uses the configured selection color with a width argument of 5 and
				// is only drawn outside drain mode.
				WireMesh.DrawQuad(new Vector2(width, height), Vector3.Zero2, BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().SelectionColor), 5f);
			}
		}
	}

	/// <summary>
	/// Deliver information of the pixel data.
	/// </summary>
	public SliceMetrics ComputeStatistics(byte[] imageData, float summationPixelAreaSizeX, float summationPixelAreaSizeZ)
	{
		SliceMetrics ret = new SliceMetrics();
		ret.LayerNumber = this.Index;
		ret.WidthPixels = this.GetWidth();
		ret.HeightPixels = this.GetHeight();
		ret.WidthMm = summationPixelAreaSizeX;
		ret.HeightMm = summationPixelAreaSizeZ;
		HashSet<byte> unique = new HashSet<byte>();
		// Every byte counts once: zero counts as black and any other value counts as build, and
		// each distinct value goes into the sorted list.
		foreach (byte b in imageData)
		{
			if (!unique.Contains(b))
			{
				unique.Add(b);
			}
			if (b == 0)
			{
				ret.BlackPixels++;
			}
			else
			{
				ret.BuildPixels++;
			}
		}
		// Both axes use the width scale. WidthMm 100 over 1000 pixels is 0.1 per pixel, so 500
		// nonzero bytes give 0.01 × 500 = 5 mm².
		float scale_pix = ret.WidthMm / (float)ret.WidthPixels;
		ret.SurfaceMm2 = scale_pix * scale_pix * (float)ret.BuildPixels;
		ret.UniquePixels = string.Join(ResourceStrings.GetString(1582508260), unique.ToArray().OrderBy((byte id) => id));
		return ret;
	}
}
