/*
 * Numeric helpers for geometry: finiteness checks, tests against a fixed 1E-10 tolerance, degree
 * and radian conversion, angles between vectors, 2D cross products, min/max/clamp of several
 * values, percentages, and list operations that merge or drop points whose Height values are
 * close. The angle methods all go through ArcCosineClamped, which keeps Math.Acos from returning
 * NaN. Most methods only read their inputs, but MergeClose changes the list it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SkiaSharp;

internal static partial class MathUtil
{
	/// <summary>
	/// Multiplying degrees by this gives radians. RadiansToDegrees is built from it, and static
	/// initializers run in source order, so this field must stay above it.
	/// </summary>
	public static float DegreesToRadians = 0.017453292f;

	public static float RadiansToDegrees = 1f / MathUtil.DegreesToRadians;

	
	/// <summary>
	/// Returns false for either infinity and for NaN; every other value counts as finite.
	/// </summary>
	public static bool IsFinite(float a)
	{
		float t = a;
		bool f;
		if (!float.IsInfinity(t))
		{
			float t1 = a;
			f = !float.IsNaN(t1);
		}
		else
		{
			f = false;
		}
		return f;
	}

	
	/// <summary>
	/// Checks X, then Y, then Height, and stops at the first one that is not finite.
	/// </summary>
	public static bool IsFinite(Vector3 a)
	{
		Vector3 t = a;
		bool f;
		if (MathUtil.IsFinite(t.X))
		{
			Vector3 t1 = a;
			if (MathUtil.IsFinite(t1.Y))
			{
				Vector3 t2 = a;
				f = MathUtil.IsFinite(t2.Height);
				return f;
			}
		}
		f = false;
		return f;
	}

	
	public static float Absolute(float a)
	{
		float t = a;
		float f;
		if (t < 0f)
		{
			float t1 = -1f;
			float t2 = a;
			f = t1 * t2;
		}
		else
		{
			f = a;
		}
		return f;
	}


    /// <summary>
    /// A coordinate difference of exactly 1E-10 still counts as equal here, while the double
    /// overload below needs a difference strictly smaller than 1E-10.
    /// </summary>
    public static bool ApproximatelyEqual(Point2D a, Point2D b)
    {
        Point2D t = a;
        if (Math.Abs(t.X - b.X) > 1E-10)
        {
            return false;
        }
        Point2D t1 = a;
        if (Math.Abs(t1.Y - b.Y) > 1E-10)
        {
            return false;
        }
        return true;
    }

    public static bool ApproximatelyEqual(double a, double b)
    {
        if (Math.Abs(a - b) < 1E-10)
        {
            return true;
        }
        return false;
    }

    public static bool IsZero(double a)
    {
        return Math.Abs(a) < 1E-10;
    }

	public static bool ApproximatelyEqual(float a, float b, float c)
	{
		if (Math.Abs(a - b) < 1E-10)
		{
			return true;
		}
		return false;
	}

	
	public static bool IsOne(double a)
	{
		double t = a;
		return Math.Abs(t - 1.0) < 1E-10;
	}

	
	/// <summary>
	/// Accepts [0, 1] widened by the 1E-10 tolerance at both ends.
	/// </summary>
	public static bool IsUnitInterval(double a)
	{
		double t = a;
		bool f;
		if (t > -1E-10)
		{
			double t1 = a;
			f = t1 < 1.0000000001;
		}
		else
		{
			f = false;
		}
		return f;
	}

	
	/// <summary>
	/// Shifts by 360 at most once in each direction, so only inputs within [-540, 540] land in
	/// [-180, 180]. For example, -200 becomes 160 and 190 becomes -170.
	/// </summary>
	public static float NormalizeAngle180(float a)
	{
		if (a < -180f)
		{
			a = a + 360f;
		}
		if (a > 180f)
		{
			a = a - 360f;
		}
		return a;
	}

	
	/// <summary>
	/// Clamping keeps Math.Acos from returning NaN when a dot product of unit vectors rounds
	/// slightly past ±1. The result is in radians, from 0 to π.
	/// </summary>
	public static float ArcCosineClamped(float a)
	{
		float t = a;
		return (float)Math.Acos((double)MathUtil.Clamp(t, -1f, 1f));
	}

	
	/// <summary>
	/// Both vectors are normalized so that their dot product is the cosine of the angle between
	/// them; the result is in degrees, 0 to 180.
	/// </summary>
	public static float AngleBetween(Vector3 a, Vector3 b)
	{
		a.Normalize();
		b.Normalize();
		return MathUtil.RadiansToDegrees * MathUtil.ArcCosineClamped(Vector3.Dot(a, b));
	}

	
	/// <summary>
	/// This overload does not normalize, so the result is an angle only when both vectors are
	/// already unit length.
	/// </summary>
	public static float AngleBetweenRef(ref Vector3 a, ref Vector3 b)
	{
		float t = Vector3.Dot(ref a, ref b);
		return MathUtil.RadiansToDegrees * MathUtil.ArcCosineClamped(t);
	}

	
	public static float AngleBetween(Point2D a, Point2D b)
	{
		a.Normalize();
		b.Normalize();
		double t = Point2D.Dot(a, b);
		return MathUtil.RadiansToDegrees * MathUtil.ArcCosineClamped((float)t);
	}

	
	public static float AngleBetween(Vector2 a, Vector2 b)
	{
		a.Normalize();
		b.Normalize();
		double t = Vector2.Dot(a, b);
		return MathUtil.RadiansToDegrees * MathUtil.ArcCosineClamped((float)t);
	}

	
	public static float AngleBetweenRadians(Vector2 a, Vector2 b)
	{
		a.Normalize();
		b.Normalize();
		double t = Vector2.Dot(a, b);
		return MathUtil.ArcCosineClamped((float)t);
	}

	
	/// <summary>
	/// Positive when turning from a to b is counterclockwise in a y-up frame; for example, (1,0)
	/// with (0,1) gives 1.
	/// </summary>
	public static float Cross2D(Vector2 a, Vector2 b)
	{
		Vector2 t = a;
		float t1 = t.X;
		float t2 = b.Y;
		float a1 = t1 * t2;
		Vector2 t3 = a;
		Vector2 t4 = b;
		return a1 - t3.Y * t4.X;
	}

    public static double Cross2D(Point2D a, Point2D b)
    {
        return a.X * b.Y - a.Y * b.X;
    }

	public static float CosDegrees(float a)
	{
		float t = MathUtil.DegreesToRadians;
		float t1 = a;
		return (float)Math.Cos((double)(t * t1));
	}

	
	/// <summary>
	/// Finds the first pair whose Heights differ by less than tolerance, removes both, and appends
	/// one point with the first point's X and Y and the mean Height. It then recurses until no
	/// close pair is left. Each merge shrinks the list by one. Example: heights 1.0, 1.05 and 3
	/// with tolerance 0.1 become 3 and 1.025.
	/// </summary>
	public static List<Vector3> MergeClose(List<Vector3> points, float tolerance)
	{
		bool flag = false;
		for (int i = 0; i < points.Count; i++)
		{
			for (int j = 0; j < points.Count; j++)
			{
				if (i != j && Math.Abs(points[i].Height - points[j].Height) < tolerance)
				{
					Vector3 item = points[i];
					Vector3 item2 = points[j];
					Vector3 item3 = new Vector3(points[i].X, points[i].Y, (points[i].Height + points[j].Height) / 2f);
					points.Remove(item);
					points.Remove(item2);
					points.Add(item3);
					flag = true;
					break;
				}
			}
			if (flag)
			{
				break;
			}
		}
		if (flag)
		{
			return MathUtil.MergeClose(points, tolerance);
		}
		return points;
	}

	
	/// <summary>
	/// Makes one pass over neighbouring points. When a point and its successor are close in Height,
	/// only the successor is kept and the loop skips past it. The flag stops the last point from
	/// being added twice. Lists with fewer than two points come back unchanged. Example: heights 1,
	/// 1.05 and 2 with tolerance 0.1 give 1.05 and 2.
	/// </summary>
	public static List<Vector3> RemoveNearDuplicates(List<Vector3> points, float tolerance)
	{
		List<Vector3> f;
		if (points.Count >= 2)
		{
			bool flag = false;
			List<Vector3> list = new List<Vector3>();
			for (int i = 0; i < points.Count - 1; i++)
			{
				int num = i + 1;
				if (Math.Abs(points[i].Height - points[num].Height) < tolerance)
				{
					list.Add(points[num]);
					i++;
					if (num == points.Count - 1)
					{
						flag = true;
					}
				}
				else
				{
					list.Add(points[i]);
				}
			}
			if (!flag)
			{
				list.Add(points[points.Count - 1]);
			}
			f = list;
		}
		else
		{
			f = points;
		}
		return f;
	}

	
	/// <summary>
	/// Compares Height only. On a tie the earlier point wins because the test is strict. An empty
	/// list returns Vector3.Zero2.
	/// </summary>
	public static Vector3 FindNearestByZ(List<Vector3> points, Vector3 target)
	{
		Vector3 result = Vector3.Zero2;
		float num = 3.40282347E+38f;
		for (int i = 0; i < points.Count; i++)
		{
			float num2 = Math.Abs(target.Height - points[i].Height);
			if (num2 < num)
			{
				result = points[i];
				num = num2;
			}
		}
		return result;
	}

	
	public static double Min3(double a, double b, double c)
	{
		double t = a;
		return System.Math.Min(t, System.Math.Min(b, c));
	}

	
	public static float Min3(float a, float b, float c)
	{
		float t = a;
		return System.Math.Min(t, System.Math.Min(b, c));
	}

	
	public static int Min3(int a, int b, int c)
	{
		int t = a;
		return System.Math.Min(t, System.Math.Min(b, c));
	}

	
	public static double Max3(double a, double b, double c)
	{
		double t = a;
		return System.Math.Max(t, System.Math.Max(b, c));
	}

	
	public static float Max3(float a, float b, float c)
	{
		float t = a;
		return System.Math.Max(t, System.Math.Max(b, c));
	}

	
	/// <summary>
	/// Math.Max and Math.Min return NaN if any float input is NaN, so a NaN anywhere makes the
	/// result NaN.
	/// </summary>
	public static float Max4(float a, float b, float c, float d)
	{
		float t = a;
		return System.Math.Max(System.Math.Max(t, System.Math.Max(b, c)), d);
	}

	
	public static float Min4(float a, float b, float c, float d)
	{
		float t = a;
		return System.Math.Min(System.Math.Min(t, System.Math.Min(b, c)), d);
	}

	
	public static int Max3(int a, int b, int c)
	{
		int t = a;
		return System.Math.Max(t, System.Math.Max(b, c));
	}

	
	/// <summary>
	/// The lower bound b is tested first, so the result is b whenever a is below b.
	/// </summary>
	public static int Clamp(int a, int b, int c)
	{
		int t = a;
		int t1 = b;
		int f;
		if (t >= t1)
		{
			int t2 = a;
			f = t2 <= c ? a : c;
		}
		else
		{
			f = b;
		}
		return f;
	}

	
	/// <summary>
	/// A value of zero or less gives 0, and a at or above b gives 100, which also covers a
	/// non-positive b. Otherwise the ratio is truncated: 1 of 3 gives 33.
	/// </summary>
	public static int ToPercent(int a, int b)
	{
		int f;
		int t = a;
		if (t <= 0)
		{
			f = 0;
		}
		else
		{
			int t1 = a;
			int t2 = b;
			f = t1 >= t2 ? 100 : MathUtil.Clamp((int)(100f * (float)a / (float)b), 0, 100);
		}
		return f;
	}

	
	public static int ToPercent(long a, long b)
	{
		int f;
		long t = a;
		if (t <= (long)0)
		{
			f = 0;
		}
		else
		{
			long t1 = a;
			long t2 = b;
			f = t1 >= t2 ? 100 : MathUtil.Clamp((int)(100f * (float)a / (float)b), 0, 100);
		}
		return f;
	}

	
	/// <summary>
	/// A NaN a fails the first comparison, so the result is b.
	/// </summary>
	public static float Clamp(float a, float b, float c)
	{
		float t = a;
		float t1 = b;
		float f;
		if (t >= t1)
		{
			float t2 = a;
			f = t2 <= c ? a : c;
		}
		else
		{
			f = b;
		}
		return f;
	}

	
	public static float SquareRoot(float a)
	{
		float t = a;
		return (float)Math.Sqrt((double)t);
	}

	
	/// <summary>
	/// Treats a as a column vector and multiplies it by the matrix, one row at a time.
	/// </summary>
	public static Vector2 Transform(this Vector2 a, Matrix2x2 t)
	{
		float t1 = t.GetM11() * a.X + t.GetM12() * a.Y;
		float t2 = t.GetM21() * a.X + t.GetM22() * a.Y;
		return new Vector2(t1, t2);
	}
}
