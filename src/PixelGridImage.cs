/*
 * Holds a text label rendered once into a bitmap and draws it as a quad in the viewport. The
 * constructor renders the text in the pixel-grid color when that setting is on. UpdateLayout sizes
 * the quad from the camera distance or the zoom, keeps the texture's aspect ratio, and draws it.
 * It skips the draw when the label would exceed 80% of the machine's size.
 */
using SkiaSharp;

internal sealed class PixelGridImage : ImageHolder
{
	private bool inverted;
	private float height;
	private float width;
	private string imagePath;
	private float rotation;
	private Matrix42 transform;
	private Vector33 position;
	private bool centered;
	public bool isEnabled = true;

	public PixelGridImage(bool inverted, string text, Vector33 position, float rotation, bool centered = false) : base(EncodedStringTable.LookupString(-2032606712))
	{
		SetInverted(inverted);
		this.rotation = rotation;
		this.position = position;
		this.centered = centered;
		SetImagePath(text);

		SKColor color = ColorPalette.GetDefaultColor();
		if (SceneState.GetSettings().ShowPixelGrid)
		{
			color = SceneState.GetSettings().PixelGridColor;
		}

		using (SKBitmap bitmap = DrawingHelpers.RenderTextImage(text, ColorPalette.GetFont(text), 20f, ColorPalette.GetBackgroundColor(), color, 1f, true))
		{
			SetBitmap(bitmap);
		}
	}

	public bool IsInverted()
	{
		return inverted;
	}

	public void SetInverted(bool value)
	{
		inverted = value;
	}

	public float GetHeight()
	{
		return height;
	}

	public void SetHeight(float value)
	{
		height = value;
	}

	public float GetWidth()
	{
		return width;
	}

	public void SetWidth(float value)
	{
		width = value;
	}

	public string GetImagePath()
	{
		return imagePath;
	}

	public void SetImagePath(string value)
	{
		imagePath = value;
	}

	public void UpdateLayout()
	{
		if (SceneState.viewMode == LayoutMode.Perspective)
		{
			Vector33 offset = Vector33.Zero - SceneState.CameraPosition;
			SetWidth(offset.Length() / 70f);
		}
		else if (SceneState.viewMode == LayoutMode.Isometric)
		{
			Vector33 offset = Vector33.Zero - SceneState.CameraPosition;
			SetWidth(offset.Length() / 130f);
		}
		else
		{
			SetWidth(SceneState.Zoom * 25f);
		}

		// Height follows the texture's aspect ratio: in perspective with the camera 140 units from
		// the origin, the width is 2, and a 100×50 texture gives a height of 1.
		SetHeight(GetWidth() * GetTextureHeight() / GetTextureWidth());

		// At ±90° the limit is checked against the machine's SizeY, otherwise against SizeX. Above
		// 80% of that size nothing is drawn, and transform keeps its previous value.
		if (rotation == 90f || rotation == -90f)
		{
			if (GetHeight() > SceneState.GetMachine().SizeY * 0.8f)
			{
				return;
			}
		}
		else if (GetHeight() > SceneState.GetMachine().SizeX * 0.8f)
		{
			return;
		}

		Matrix42 scale = Matrix42.CreateScale(GetHeight(), GetWidth(), 1f);
		float shift = centered ? GetWidth() / 2f : 0f;
		// When centered, the quad is shifted by half its width along Y before it is rotated about
		// Z and moved to position.
		transform = Matrix42.CreateTranslation(0f, shift, 0f) * Matrix42.CreateRotationZ(rotation * MathUtil.DegToRad) * Matrix42.CreateTranslation(position.X, position.Y, position.Z);

		Bind(true);
		AppStartup.GetMainWindow().Viewport.QuadRenderer.Draw(scale * transform);
		Unbind();
	}
}
