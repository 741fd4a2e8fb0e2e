/*
 * Represents an axis-aligned box held as a min and a max corner, using Height as the third axis.
 * Each list constructor starts from an inverted box, with min at float.MaxValue and max at
 * float.MinValue, then widens it over its inputs, so an empty input leaves the box inverted.
 * Queries work from the two corners: center, size, the eight corners, anchors, overlap tests and
 * ray hits. Mutators such as Translate, Inflate and TransformCorners replace both corners through
 * SetMin and SetMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;

public sealed partial class BoundingBox : IEquatable<BoundingBox>
{
	private Vector3 maxPoint;

	private Vector3 minPoint;

	// Members of the other copy (BoundingBox.cs), merged here.
	public Vector33 Position;

	public float Scale;

	/// <summary>
	/// Starts as an empty list. SetIndices replaces the reference, and GetIndices hands back that
	/// same list rather than a copy.
	/// </summary>
	private List<int> indices = new List<int>();

	public List<int> GetIndices() => indices;

	public void SetIndices(List<int> a) => indices = a;

	public Vector3 Min { get => GetMin(); set => SetMin(value); }

	public Vector3 Max { get => GetMax(); set => SetMax(value); }

	public Vector3 GetSize() => Size();

	public Vector3 GetCenter() => Center();

	public BoundingBox(Vector3 a, Vector3 d)
	{
		SetMin(a);
		SetMax(d);
	}

	/// <summary>
	/// Starting inverted makes the first point set both corners, because any finite value beats
	/// float.MaxValue in Min and float.MinValue in Max.
	/// </summary>
	public BoundingBox(List<Vector3> a)
	{
		SetMin(new Vector3(float.MaxValue));
		SetMax(new Vector3(float.MinValue));
		foreach (var t in a)
		{
			SetMin(Vector3.Min(GetMin(), t));
			SetMax(Vector3.Max(GetMax(), t));
		}
	}

	/// <summary>
	/// XY extents come from each contour's BoundsMin and BoundsMax, while the Z range comes from
	/// the single Z value each contour carries.
	/// </summary>
	public BoundingBox(List<Contour>[] a)
	{
		int i;
		var x = new Vector2(float.MaxValue);
		var w = new Vector2(float.MinValue);
		var h = float.MinValue;
		var d = float.MaxValue;
		for (i = 0; i < a.Length; i++)
		{
			foreach (var c in a[i])
			{
				x = Vector2.Min(GeometryExtensions.ToVector2f(c.BoundsMin), x);
				w = Vector2.Max(GeometryExtensions.ToVector2f(c.BoundsMax), w);
				d = Math.Min(d, (float)c.Z);
				h = Math.Max(h, (float)c.Z);
			}
		}

		SetMin(new Vector3(x.X, x.Y, d));
		SetMax(new Vector3(w.X, w.Y, h));
	}

	public BoundingBox(List<BoundingBox> a)
	{
		SetMin(new Vector3(float.MaxValue));
		SetMax(new Vector3(float.MinValue));
		foreach (var t in a)
		{
			Encapsulate(t);
		}
	}

	public BoundingBox(List<Layer> a)
	{
		int i;
		var x = new Vector2(float.MaxValue);
		var w = new Vector2(float.MinValue);
		var h = float.MinValue;
		var d = float.MaxValue;
		for (i = 0; i < a.Count; i++)
		{
			foreach (var c in a[i].GetContours())
			{
				x = Vector2.Min(GeometryExtensions.ToVector2f(c.BoundsMin), x);
				w = Vector2.Max(GeometryExtensions.ToVector2f(c.BoundsMax), w);
			}

			// Z is widened once per layer from ZBottom and ZTop, so a layer with no contours still
			// stretches the Z range but leaves X and Y unchanged.
			d = Math.Min(d, (float)a[i].ZBottom);
			h = Math.Max(h, (float)a[i].ZTop);
		}

		SetMin(new Vector3(x.X, x.Y, d));
		SetMax(new Vector3(w.X, w.Y, h));
	}

	/// <summary>
	/// When d is true, each item's world bounds are used; otherwise its plain bounds from GetBounds
	/// are used.
	/// </summary>
	public BoundingBox(List<RenderContext> a, bool d = false)
	{
		SetMin(new Vector3(float.MaxValue));
		SetMax(new Vector3(float.MinValue));
		foreach (var t in a)
		{
			// Missing world bounds are computed even when d is false and only GetBounds is read.
			if (t.GetWorldBounds() == null)
			{
				t.ComputeWorldBounds();
			}

			if (d)
			{
				SetMin(Vector3.Min(t.GetWorldBounds().GetMin(), GetMin()));
				SetMax(Vector3.Max(t.GetWorldBounds().GetMax(), GetMax()));
			}
			else
			{
				SetMin(Vector3.Min(t.GetBounds().GetMin(), GetMin()));
				SetMax(Vector3.Max(t.GetBounds().GetMax(), GetMax()));
			}
		}
	}

	/// <summary>
	/// The flag d is passed straight to GetBoundingBox, which is called twice per item, once for
	/// the min corner and once for the max corner.
	/// </summary>
	public BoundingBox(List<FLinkedCopy> a, bool d = false)
	{
		SetMin(new Vector3(float.MaxValue));
		SetMax(new Vector3(float.MinValue));
		foreach (var t in a)
		{
			if (d)
			{
				SetMin(Vector3.Min(t.GetBoundingBox(true).GetMin(), GetMin()));
				SetMax(Vector3.Max(t.GetBoundingBox(true).GetMax(), GetMax()));
			}
			else
			{
				SetMin(Vector3.Min(t.GetBoundingBox(false).GetMin(), GetMin()));
				SetMax(Vector3.Max(t.GetBoundingBox(false).GetMax(), GetMax()));
			}
		}
	}

	public Vector3 GetMax()
	{
		return maxPoint;
	}

	public void SetMax(Vector3 a)
	{
		maxPoint = a;
	}

	public Vector3 GetMin()
	{
		return minPoint;
	}

	public void SetMin(Vector3 a)
	{
		minPoint = a;
	}

	public Vector3 Center()
	{
		// For example, min (0,0,0) and max (4,2,6) give a center of (2,1,3).
		return (GetMax() + GetMin()) / 2f;
	}

	public Vector3 Size()
	{
		return GetMax() - GetMin();
	}

	public float Volume()
	{
		// With the size (4,2,6) from the Center example, the volume is 4*2*6 = 48.
		return Size().X * Size().Y * Size().Height;
	}

	public Vector3 GetLowerCorner()
	{
		return new Vector3(GetMin().X, GetMin().Y, GetMin().Height);
	}

	public Vector3 GetCornerMaxXMinYMinZ()
	{
		return new Vector3(GetMax().X, GetMin().Y, GetMin().Height);
	}

	public Vector3 GetCornerMaxXMaxYMinZ()
	{
		return new Vector3(GetMax().X, GetMax().Y, GetMin().Height);
	}

	public Vector3 GetCornerMinXMaxYMinZ()
	{
		return new Vector3(GetMin().X, GetMax().Y, GetMin().Height);
	}

	public Vector3 GetCornerMinXMinYMaxZ()
	{
		return new Vector3(GetMin().X, GetMin().Y, GetMax().Height);
	}

	public Vector3 GetCornerMaxXMinYMaxZ()
	{
		return new Vector3(GetMax().X, GetMin().Y, GetMax().Height);
	}

	public Vector3 GetUpperCorner()
	{
		return new Vector3(GetMax().X, GetMax().Y, GetMax().Height);
	}

	public Vector3 GetCornerMinXMaxYMaxZ()
	{
		return new Vector3(GetMin().X, GetMax().Y, GetMax().Height);
	}

	public bool IsValid()
	{
		if (MathUtil.IsFinite(GetMin()))
		{
			return MathUtil.IsFinite(GetMax());
		}

		return false;
	}

	public Vector3[] GetCorners()
	{
		// Indices 0-3 go around the bottom face and 4-7 go around the top face in the same order,
		// so corner i sits directly below corner i+4.
		var t = new Vector3[8];
		t[0] = new Vector3(GetMin().X, GetMin().Y, GetMin().Height);
		t[1] = new Vector3(GetMax().X, GetMin().Y, GetMin().Height);
		t[2] = new Vector3(GetMax().X, GetMax().Y, GetMin().Height);
		t[3] = new Vector3(GetMin().X, GetMax().Y, GetMin().Height);
		t[4] = new Vector3(GetMin().X, GetMin().Y, GetMax().Height);
		t[5] = new Vector3(GetMax().X, GetMin().Y, GetMax().Height);
		t[6] = new Vector3(GetMax().X, GetMax().Y, GetMax().Height);
		t[7] = new Vector3(GetMin().X, GetMax().Y, GetMax().Height);
		return t;
	}

	public Vector3 GetAnchor(BoundingBoxSideLocation bbsl)
	{
		// The side value is read as three base-3 digits: a/9 picks X, (a%9)/3 picks Y and a%3
		// picks Height, where 0 means min, 1 means center and 2 means max. For example, 5 gives X
		// min, Y center and Height max. Any value of 18 or more takes max on X.
		int a = (int)bbsl;
		var result = Vector3.Zero2;
		if (a / 9 == 0)
		{
			result.X = GetMin().X;
		}
		else if (a / 9 == 1)
		{
			result.X = Center().X;
		}
		else
		{
			result.X = GetMax().X;
		}

		int num = a % 9;
		if (num / 3 == 0)
		{
			result.Y = GetMin().Y;
		}
		else if (num / 3 == 1)
		{
			result.Y = Center().Y;
		}
		else
		{
			result.Y = GetMax().Y;
		}

		int num2 = num % 3;
		if (num2 == 0)
		{
			result.Height = GetMin().Height;
		}
		else if (num2 == 1)
		{
			result.Height = Center().Height;
		}
		else
		{
			result.Height = GetMax().Height;
		}

		return result;
	}

	public BoundingBox Clone()
	{
		return CloneMemberwise();
	}

	protected BoundingBox CloneMemberwise()
	{
		// This is a shallow copy, so the clone shares the same indices list object with the
		// original.
		return (BoundingBox)MemberwiseClone();
	}

	public void Translate(Vector3 b)
	{
		SetMax(GetMax() + b);
		SetMin(GetMin() + b);
	}

	public void Transform(float a, float b, float c, Vector3 d)
	{
		// Only the two stored corners are rotated, each on its own. Unlike TransformCorners, the
		// results are not re-sorted into component-wise min and max.
		Matrix4 mat = MatrixFactory.CreateRotation(a, b, c, d);
		SetMin(Vector3.Rotate(GetMin(), mat));
		SetMax(Vector3.Rotate(GetMax(), mat));
	}

	public void Inflate(float a, float b, float c)
	{
		SetMin(GetMin() - new Vector3(a, b, c));
		SetMax(GetMax() + new Vector3(a, b, c));
	}

	public void Deflate(float a, float b, float c)
	{
		// Negating the amounts shrinks each side by a, b and c. Amounts larger than half the size
		// leave min above max.
		Inflate(0f - a, 0f - b, 0f - c);
	}

	public void TransformCorners(Matrix4 a)
	{
		// All eight corners are transformed and then re-bounded, so the result encloses the whole
		// rotated box rather than just its two stored corners.
		Vector3 lower = new Vector3(float.MaxValue);
		Vector3 b = new Vector3(float.MinValue);
		Vector3[] array = GetCorners();
		for (int i = 0; i < array.Length; i++)
		{
			Vector3 b2 = Vector3.Rotate(array[i], a);
			lower = Vector3.Min(b2, lower);
			b = Vector3.Max(b2, b);
		}

		SetMin(lower);
		SetMax(b);
	}

	public void Encapsulate(BoundingBox a)
	{
		SetMin(Vector3.Min(a.GetMin(), GetMin()));
		SetMax(Vector3.Max(a.GetMax(), GetMax()));
	}

	public bool Intersects(BoundingBox a)
	{
		// Each test uses strict <, so boxes that only touch on a face count as intersecting. For
		// example, max X 1 against min X 1 passes this check.
		if (!(GetMax().X < a.GetMin().X))
		{
			if (a.GetMax().X < GetMin().X)
			{
				return false;
			}

			if (GetMax().Y < a.GetMin().Y)
			{
				return false;
			}

			if (a.GetMax().Y < GetMin().Y)
			{
				return false;
			}

			if (GetMax().Height < a.GetMin().Height)
			{
				return false;
			}

			if (a.GetMax().Height < GetMin().Height)
			{
				return false;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// This applies the same separation tests as Intersects, but only on X and Y; Height is
	/// ignored.
	/// </summary>
	public bool IntersectsXY(BoundingBox a)
	{
		if (!(GetMax().X < a.GetMin().X))
		{
			if (a.GetMax().X < GetMin().X)
			{
				return false;
			}

			if (GetMax().Y < a.GetMin().Y)
			{
				return false;
			}

			if (a.GetMax().Y < GetMin().Y)
			{
				return false;
			}

			return true;
		}

		return false;
	}

	public bool OverlapsBox(BoundingBox a)
	{
		// This is true only when a lies strictly inside this box on all six faces, so a shared
		// face gives false.
		if (a.GetMax().X < GetMax().X && a.GetMin().X > GetMin().X && a.GetMax().Y < GetMax().Y && a.GetMin().Y > GetMin().Y && a.GetMax().Height < GetMax().Height)
		{
			return a.GetMin().Height > GetMin().Height;
		}

		return false;
	}

	public bool OverlapsVector(Vector3 v)
	{
		// This is a strict interior test: a point lying exactly on any face returns false.
		if (v.X < GetMax().X && v.Y < GetMax().Y && v.Height < GetMax().Height && v.X > GetMin().X && v.Y > GetMin().Y)
		{
			return v.Height > GetMin().Height;
		}

		return false;
	}

	public void Inflate(float a)
	{
		SetMin(GetMin() - new Vector3(a));
		SetMax(GetMax() + new Vector3(a));
	}

	public Placement GetBottomRectangle()
	{
		return new Placement(GetMin().ToVector2(), GetMax().ToVector2());
	}

	public void Draw(SkiaSharp.SKColor a)
	{
		// The box's size and center are passed to DrawPlane, along with the color converted by
		// ToNormalizedColor.
		WireMesh.DrawPlane(Size(), Center(), BitmapHelpers.ToNormalizedColor(a));
	}

	public bool Equals(BoundingBox a)
	{
		// Only the two corners are compared; Position, Scale and indices are ignored. A null
		// argument gives false.
		if (a != null && a.GetMin().Equals(GetMin()))
		{
			return a.GetMax().Equals(GetMax());
		}

		return false;
	}

	public float LargestDimension()
	{
		return Math.Max(Math.Max(Size().X, Size().Y), Size().Height);
	}

	/// <summary>
	/// This uses the slab method. num7 is the latest entry distance and num8 is the earliest exit
	/// distance over the three axes. It returns -1 when the box lies behind the ray or the slabs
	/// don't overlap, and returns the exit distance when the origin is inside. For example, box
	/// (0,0,0)-(1,1,1) with origin (-1,0.5,0.5) and direction (1,0.1,0.1) gives entry
	/// max(1,-5,-5)=1 and exit min(2,5,5)=2, so it returns 1.
	/// </summary>
	public float IntersectRay(Ray a)
	{
		float num = (GetMin().X - a.Origin.X) / a.Direction.X;
		float num2 = (GetMax().X - a.Origin.X) / a.Direction.X;
		float num3 = (GetMin().Y - a.Origin.Y) / a.Direction.Y;
		float num4 = (GetMax().Y - a.Origin.Y) / a.Direction.Y;
		float num5 = (GetMin().Height - a.Origin.Height) / a.Direction.Height;
		float num6 = (GetMax().Height - a.Origin.Height) / a.Direction.Height;
		float num7 = Math.Max(Math.Max(Math.Min(num, num2), Math.Min(num3, num4)), Math.Min(num5, num6));
		float num8 = Math.Min(Math.Min(Math.Max(num, num2), Math.Max(num3, num4)), Math.Max(num5, num6));
		if (num8 < 0f)
		{
			return -1f;
		}

		if (num7 > num8)
		{
			return -1f;
		}

		if (num7 < 0f)
		{
			return num8;
		}

		return num7;
	}

	public List<Point2D> GetBottomFace()
	{
		var list = new List<Point2D>();
		// The points follow the same order as corners 0-3 of GetCorners, dropping Height.
		list.Add(GeometryExtensions.ToVector2d(GetLowerCorner().ToVector2()));
		list.Add(GeometryExtensions.ToVector2d(GetCornerMaxXMinYMinZ().ToVector2()));
		list.Add(GeometryExtensions.ToVector2d(GetCornerMaxXMaxYMinZ().ToVector2()));
		list.Add(GeometryExtensions.ToVector2d(GetCornerMinXMaxYMinZ().ToVector2()));
		return list;
	}

	public override string ToString()
	{
		// Two resource-string labels precede the min and max values, which are separated by a
		// newline.
		return ResourceStrings.GetString(1582530066) + GetMin().ToString() + Environment.NewLine + ResourceStrings.GetString(1582530055) + GetMax().ToString();
	}
}
