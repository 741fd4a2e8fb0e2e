/*
 * Static extension helpers for lists, 2D/3D vector and point types, matrices, numeric clamping and
 * text formatting. The methods do not depend on each other, except that FormatSegment builds on
 * FormatVector3d and the three Rotate overloads share the same degree-to-radian rotation formula.
 * The only shared state is one static Random, which Shuffle uses. Separators and prefixes in the
 * formatting methods come from ResourceStrings lookups rather than literals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
internal static class GeometryExtensions
{
    private static Random random= new Random();
	 /// <summary>
	 /// Fisher–Yates shuffle done in place, walking n down from Count. Each pass swaps slot n with
	 /// a random slot in 0..n inclusive, so any permutation is equally likely. Lists with 0 or 1
	 /// items are left unchanged.
	 /// </summary>
	 public static void Shuffle<T> (this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static void AddIfAbsent<T> (this IList<T> list, T item)
    {
        // Contains is a linear scan, so building a list this way costs O(n²).
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }
    public static Point2D ComponentwiseMin (this Point2D point, Point2D other)
    {
        // Keeps the smaller X and Y independently, so the result may match neither input, e.g.
        // (1,5) and (3,2) give (1,2).
        point.X = point.X < other.X ? point.X : other.X;
        point.Y = point.Y < other.Y ? point.Y : other.Y;
        return point;
    }
    public static Point2D ComponentwiseMax (this Point2D point, Point2D other)
    {
        point.X = point.X > other.X ? point.X : other.X;
        point.Y = point.Y > other.Y ? point.Y : other.Y;
        return point;
    }
    public static Vector2 ComponentwiseMin (this Vector2 vector, Vector2 other)
    {
        vector.X = vector.X < other.X ? vector.X : other.X;
        vector.Y = vector.Y < other.Y ? vector.Y : other.Y;
        return vector;
    }
    public static Vector2 ComponentwiseMax (this Vector2 vector, Vector2 other)
    {
        vector.X = vector.X > other.X ? vector.X : other.X;
        vector.Y = vector.Y > other.Y ? vector.Y : other.Y;
        return vector;
    }
    /// <summary>
    /// Writes X, Y and Z with the same numeric format and puts one resource separator between each
    /// pair.
    /// </summary>
    public static string FormatVector3d (this Vector3 vector, string format)
    {
        return string.Concat(new string[]
        {
            vector.X.ToString(format),
            ResourceStrings.GetString(1582500785),
            vector.Y.ToString(format),
            ResourceStrings.GetString(1582500785),
            vector.Z.ToString(format)
        });
    }
    public static Vector3 ToVector3d (this Coordinate3D coordinate)
    {
        // Narrows each double coordinate to float, so precision beyond float range is lost.
        return new Vector3((float)coordinate.X, (float)coordinate.Y, (float)coordinate.Z);
    }
    public static Coordinate3D ToVector3f (this Vector3 vector)
    {
        return new Coordinate3D((double)vector.X, (double)vector.Y, (double)vector.Z);
    }
    public static Vector2 ToVector2f (this Point2D point)
    {
        return new Vector2((float)point.X, (float)point.Y);
    }
    public static Point2D ToVector2d (this Vector2 vector)
    {
        return new Point2D((double)vector.X, (double)vector.Y);
    }
    public static bool IsMirrored (this Matrix4 matrix)
    {
        // Multiplies only the three diagonal entries and reports true when the product is
        // negative, e.g. a scale of (1,-2,1) gives -2.
        return matrix.GetM11() * matrix.GetM22() * matrix.GetM33() < 0f;
    }
    public static bool IsWithinTolerance (this float value, float other, float tolerance)
    {
        // The comparison is strict, so a difference exactly equal to tolerance gives false. A NaN
        // on either side also gives false.
        return Math.Abs(value - other) < tolerance;
    }
    public static byte ToByte (this int value)
    {
        // Clamps to 0..255, e.g. 300 gives 255 and -5 gives 0.
        if (value > 255)
        {
            return byte.MaxValue;
        }
        if (value < 0)
        {
            return 0;
        }
        return (byte)value;
    }
    public static byte ToByte (this float value)
    {
        if (value > 255f)
        {
            return byte.MaxValue;
        }
        if (value < 0f)
        {
            return 0;
        }
        // The cast truncates toward zero, so 12.9 gives 12.
        return (byte)value;
    }
    public static string FormatSegment (this Ray ray, string format)
    {
        return ResourceStrings.GetString(1582500777) + ray.Origin.FormatVector3d(format) + ResourceStrings.GetString(1582503003) + ray.Direction.FormatVector3d(format);
    }
    public static bool IsApproximatelyEqual (this Vector3 vector, Vector3 other)
    {
        // Uses a fixed absolute tolerance per component and ignores vector length.
        float num = 0.0001f;
        return Math.Abs(vector.X - other.X) < num && Math.Abs(vector.Y - other.Y) < num && Math.Abs(vector.Z - other.Z) < num;
    }
    public static bool ContainsNaN (this Vector3 vector)
    {
        return float.IsNaN(vector.X) || float.IsNaN(vector.Y) || float.IsNaN(vector.Z);
    }
    public static bool ContainsNaN (this Matrix4 matrix)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Returns at the first NaN found, so a clean matrix costs all 16 checks.
                if (float.IsNaN(matrix[i, j]))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public static Point2D Rotate (this Point2D point, double degrees)
    {
        double num = MathUtil.DegToRad * degrees;
        Point2D result = Point2D.Zero2;
        // Standard counterclockwise rotation, e.g. (1,0) at 90 degrees gives about (0,1).
        result.X = point.X * Math.Cos(num) - point.Y * Math.Sin(num);
        result.Y = point.X * Math.Sin(num) + point.Y * Math.Cos(num);
        return result;
    }
    public static ClipperLib.IntPoint Rotate (this ClipperLib.IntPoint point, double degrees)
    {
        double num = MathUtil.DegToRad * degrees;
        return new ClipperLib.IntPoint
        {
            X = (long)((double)point.X * Math.Cos(num) - (double)point.Y * Math.Sin(num)),
            Y = (long)((double)point.X * Math.Sin(num) + (double)point.Y * Math.Cos(num))
        };
    }
    public static Vector2 Rotate (this Vector2 vector, double degrees)
    {
        double num = MathUtil.DegToRad * degrees;
        Vector2 result = Vector2.Zero2;
        result.X = (float)((double)vector.X * Math.Cos(num) - (double)vector.Y * Math.Sin(num));
        result.Y = (float)((double)vector.X * Math.Sin(num) + (double)vector.Y * Math.Cos(num));
        return result;
    }
    public static string FormatWithThousandths (this double value)
    {
        // The sign is taken off first so Floor works on the magnitude, and it is added back as a
        // resource prefix.
        bool flag = false;
        if (value < 0.0)
        {
            value = -value;
            flag = true;
        }
        double num = Math.Floor(value);
        int num2 = (int)num;
        // Keeps the first three fraction digits by truncation, not rounding, e.g. 2.5 gives 500.
        int num3 = (int)Math.Floor((value - num) * 1000.0);
        if (flag)
        {
            return ResourceStrings.GetString(1582502986) + num2.ToString() + ResourceStrings.GetString(1582499358) + num3.ToString(ResourceStrings.GetString(1582502978));
        }
        return num2.ToString() + ResourceStrings.GetString(1582499358) + num3.ToString(ResourceStrings.GetString(1582502978));
    }
    public static string FormatWithThousandths (this long value)
    {
        string text = value.ToString();
        int signLength = value < 0 ? 1 : 0;
        int digits = text.Length - signLength;
        // Pads with zeros after any minus sign to at least four digits, so there is always a digit
        // before the separator. For example, 5 becomes "0005" and -42 becomes "-0042".
        if (digits < 4)
        {
            text = text.Insert(signLength, new string('0', 4 - digits));
        }
        // Puts the separator before the last three digits, treating the value as thousandths.
        return text.Insert(text.Length - 3, ResourceStrings.GetString(1582499358));
    }
    public static string ToStringOrEmpty (this object value)
    {
        // Null becomes an empty string instead of throwing.
        return (value ?? string.Empty).ToString();
    }
    public static IEnumerable<TSource> DistinctBy<TSource, TKey> (this IEnumerable<TSource> source,  Func<TSource, TKey> keySelector)
    {
        // A new set is created on each enumeration because the iterator body runs again. Only the
        // first element for each key is yielded, in source order.
        HashSet<TKey> hashSet = new HashSet<TKey>();
        foreach (TSource current in source)
        {
            if (hashSet.Add(keySelector(current)))
            {
                yield return current;
            }
        }
    }
}
