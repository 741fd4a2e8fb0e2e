/*
 * Free area that, once an item is placed at its top-left corner, splits into a strip to the right
 * of the item and the full-width area below it.
 */
using SkiaSharp;
using FCore.objects;

/// <summary>
/// Rectangle that can be split into two smaller rectangles.
/// </summary>
internal sealed class Rect
{
	public float X;

	public float Y;

	public float Width;

	public float Height;

	private bool marked;

	private Rect first;

	private Rect second;

	public Rect(float x, float y, float width, float height)
	{
		this.X = x;
		this.Y = y;
		this.Height = height;
		this.Width = width;
	}

	public bool IsMarked()
	{
		return this.marked;
	}

	public void SetMarked(bool value)
	{
		this.marked = value;
	}

	public Rect GetFirst()
	{
		return this.first;
	}

	public void SetFirst(Rect nw)
	{
		this.first = nw;
	}

	public Rect GetSecond()
	{
		return this.second;
	}

	public void SetSecond(Rect se)
	{
		this.second = se;
	}

	public void Split(LayerItem halfWidth)
	{
		// For a rect at 0,0 of size 100×100 and an item of 30×20, first becomes (30,0,70×20) and
		// second becomes (0,20,100×80).
		SetFirst(new Rect(this.X + halfWidth.GetX(), this.Y, this.Width - halfWidth.GetX(), halfWidth.GetY()));
		SetSecond(new Rect(this.X, this.Y + halfWidth.GetY(), this.Width, this.Height - halfWidth.GetY()));
	}

	public void Draw()
	{
		// Outlines the rectangle in red around its center at height 0.5.
		WireMesh.DrawQuad(new Vector2(Width, Height), new Vector3(X + Width / 2f, Y + Height / 2f, 0.5f), BitmapHelpers.ToNormalizedColor(SKColors.Red), 1f);
	}
}
