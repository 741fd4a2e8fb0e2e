/*
 * Holds a list of points with a layer index, a color and an integer bounding box that grows as
 * points are added; DrawBoundingBox turns that box into a rectangle in scene units.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

public sealed class BoundedPolyline
{
	private int layerIndex;

	private List<SKPoint> points = new List<SKPoint>();

	/// <summary>
	/// Bounds start at opposite extremes so the first AddPoint sets all four; the RangeTracker
	/// constructor starts from the given bounds instead, so later points can only widen them.
	/// </summary>
	public int MinX = int.MaxValue;

	public int MaxX = int.MinValue;

	public int MinY = int.MaxValue;

	public int MaxY = int.MinValue;

	public SKColor Color = SKColors.Red;

	public BoundedPolyline(int layerIndex, SKColor color)
	{
		SetIndex(layerIndex);
		Color = color;
	}

	public BoundedPolyline(int layerIndex, SKColor color, RangeTracker inBBX)
	{
		SetIndex(layerIndex);
		Color = color;
		MinX = inBBX.MinX;
		MinY = inBBX.MinY;
		MaxX = inBBX.MaxX;
		MaxY = inBBX.MaxY;
	}

	public int GetIndex()
	{
		return layerIndex;
	}

	public void SetIndex(int newLayerIndex)
	{
		layerIndex = newLayerIndex;
	}

	public List<SKPoint> GetPoints()
	{
		// Returns the live list, so changes by the caller skip the bounds update in AddPoint.
		return points;
	}

	public void SetPoints(List<SKPoint> newValue)
	{
		points = newValue;
	}

	public int GetNextIndex()
	{
		return GetIndex() + 1;
	}

	public void AddPoint(int inX, int inY)
	{
		AddPoint(new SKPoint(inX, inY));
	}

	public void AddPoint(SKPoint inPoint)
	{
		// Coordinates are cast to int, truncating toward zero, for the bounds only; the stored
		// point keeps its exact values.
		MaxX = Math.Max(MaxX, (int)inPoint.X);
		MinX = Math.Min(MinX, (int)inPoint.X);
		MaxY = Math.Max(MaxY, (int)inPoint.Y);
		MinY = Math.Min(MinY, (int)inPoint.Y);
		GetPoints().Add(inPoint);
	}

	public void DrawBoundingBox(float inScpeWidth, float inScaleHeight, int inNewPixelWidth, int inNewPixelHeight, float inZangle, bool inY, bool inX)
	{
		int num = MaxX - MinX;
		int num2 = MaxY - MinY;
		// Scene units per pixel; a width of 100 over 200 pixels gives 0.5.
		float num3 = inScpeWidth / (float)inNewPixelWidth;
		float num4 = inScaleHeight / (float)inNewPixelHeight;
		// The box spans from pixel MinX-1 to MaxX+2 around a centered origin: MinX 10 and MaxX 20
		// at 0.5 per pixel give -45.5 to -39.
		float num5 = (0f - inScpeWidth) / 2f + (float)(MinX - 1) * num3;
		float num6 = (0f - inScaleHeight) / 2f + (float)(MinY - 1) * num4;
		float num7 = num5 + (float)(num + 3) * num3;
		float num8 = num6 + (float)(num2 + 3) * num4;
		// Y is negated unless inY is set, while X is negated only when inX is set.
		if (!inY)
		{
			num6 *= -1f;
			num8 *= -1f;
		}
		if (inX)
		{
			num5 *= -1f;
			num7 *= -1f;
		}
		ShapeRenderer.DrawRectangle(new Size2(num7 - num5, num8 - num6), new Vector33((num5 + num7) / 2f, (num6 + num8) / 2f, inZangle), DrawingHelpers.ToNormalizedRgba(Color), 1f);
	}
}
