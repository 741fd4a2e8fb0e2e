using System.Globalization;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Small helpers the program uses everywhere: adding to lists without duplicates, null-safe text,
/// conversions between the point types, rotations and tolerant comparisons.
/// </summary>
internal static partial class ListUtil
{
    /// <summary>
    /// Tolerance of the vector comparisons (model units, mm).
    /// </summary>
    private const float VectorTolerance = 1e-5f;

    #region Lists

    /// <summary>
    /// Adds the item unless the list already contains it (Equals).
    /// </summary>
    public static void AddUnique<T>(List<T> list, T item)
    {
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }

    public static void AddOnce<T>(List<T> list, T item)
    {
        AddUnique(list, item);
    }

    public static void AddIfMissing<T>(List<T> list, T item)
    {
        AddUnique(list, item);
    }

    public static void AddDistinct<T>(List<T> list, T item)
    {
        AddUnique(list, item);
    }

    /// <summary>
    /// Removes every occurrence of the item.
    /// </summary>
    public static void RemoveItem<T>(List<T> list, T item)
    {
        list.RemoveAll(x => Equals(x, item));
    }

    #endregion

    #region Text

    /// <summary>
    /// The value's text, or the empty string for null.
    /// </summary>
    public static string TextOf(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        return value.ToString() ?? string.Empty;
    }

    public static string EmptyIfNull(string value) => value ?? string.Empty;
    public static string NullToEmpty(string value) => value ?? string.Empty;
    public static string ToStringSafe(object value) => TextOf(value);
    public static string WebString(object value) => TextOf(value);
    public static string ToDisplayString(object value) => TextOf(value);
    public static string FormatName(object value) => TextOf(value);
    public static string FormatValue(object value) => TextOf(value);
    public static string FormatLabel(object value) => TextOf(value);
    public static string FormatAddress(object value) => TextOf(value);
    public static string ToPathString(object value) => TextOf(value);
    public static string ResolveText(object value) => TextOf(value);
    public static string MakeNote(object value) => TextOf(value);

    /// <summary>
    /// Server text shown to the user: null becomes empty, control characters become spaces.
    /// </summary>
    public static string Sanitize(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            builder.Append(char.IsControl(c) ? ' ' : c);
        }
        return builder.ToString().Trim();
    }

    /// <summary>
    /// The text looked up in the program's string resources, or the text itself when there is no
    /// entry for it.
    /// </summary>
    public static string Translate(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        try
        {
            string localized = LocalizedStrings.GetResourceManager().GetString(value);
            return string.IsNullOrEmpty(localized) ? value : localized;
        }
        catch (Exception)
        {
            return value;
        }
    }

    /// <summary>
    /// Only the letters and digits of the text (a name usable as an identifier or file name).
    /// </summary>
    public static string IsOnlyLettersAndNumbers(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        return new string(value.Where(char.IsLetterOrDigit).ToArray());
    }

    /// <summary>
    /// MD5 of the UTF-8 text, Base64 encoded.
    /// </summary>
    public static string Hash(string value)
    {
        using (MD5 md5 = MD5.Create())
        {
            return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
        }
    }

    /// <summary>
    /// The JSON text of a value that came out of a JSON document (a JsonElement keeps its raw
    /// text; anything else is serialized).
    /// </summary>
    public static string GetRawTextValue(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        if (value is System.Text.Json.JsonElement element)
        {
            return element.GetRawText();
        }
        if (value is string text)
        {
            return text;
        }
        return System.Text.Json.JsonSerializer.Serialize(value);
    }

    /// <summary>
    /// The symbol of an ISO currency code ("EUR" gives "€"), or the code itself when no culture
    /// uses it.
    /// </summary>
    public static string GetCurrencySymbol(string isoCode)
    {
        if (string.IsNullOrEmpty(isoCode))
        {
            return string.Empty;
        }
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            try
            {
                RegionInfo region = new RegionInfo(culture.Name);
                if (string.Equals(region.ISOCurrencySymbol, isoCode, StringComparison.OrdinalIgnoreCase))
                {
                    return region.CurrencySymbol;
                }
            }
            catch (ArgumentException)
            {
            }
        }
        return isoCode;
    }

    /// <summary>
    /// The number formatted with the format string in the invariant culture.
    /// </summary>
    public static string FormatInvariant(double value, string format)
    {
        return value.ToString(format, CultureInfo.InvariantCulture);
    }

    #endregion

    #region Points and vectors

    public static Vector33 ToFloatVector(Point3D2 p)
    {
        return new Vector33((float)p.X, (float)p.Y, (float)p.Z);
    }

    public static Point3D2 ToPoint3D(Vector33 v)
    {
        return new Point3D2(v.X, v.Y, v.Z);
    }

    public static Vector33 ToVector(Point3D2 p) => ToFloatVector(p);
    public static Vector33 ToVector33(Point3D2 p) => ToFloatVector(p);

    public static Vector22 ToVector(DoublePoint p)
    {
        return new Vector22((float)p.X, (float)p.Y);
    }

    public static Vector33 ToPoint(Point3D2 p) => ToFloatVector(p);

    public static bool IsInvalid(Vector33 v)
    {
        return float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z)
            || float.IsInfinity(v.X) || float.IsInfinity(v.Y) || float.IsInfinity(v.Z);
    }

    /// <summary>
    /// True when a facet normal read from a file cannot be used: not finite, or of zero length.
    /// </summary>
    public static bool NormalsAreInvalid(Vector33 normal)
    {
        if (IsInvalid(normal))
        {
            return true;
        }
        return normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z < 1e-12f;
    }

    /// <summary>
    /// Exact comparison of two vertices.
    /// </summary>
    public static bool AreEqual(Vector33 a, Vector33 b)
    {
        return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    }

    public static bool ApproxEqual(float a, float b, float tolerance)
    {
        return Math.Abs(a - b) <= tolerance;
    }

    public static bool ApproxEqual(Vector33 a, Vector33 b)
    {
        return ApproxEqual(a.X, b.X, VectorTolerance) && ApproxEqual(a.Y, b.Y, VectorTolerance) && ApproxEqual(a.Z, b.Z, VectorTolerance);
    }

    public static bool ApproxEquals(Vector33 a, Vector33 b) => ApproxEqual(a, b);

    public static bool NearlyEqual(float a, float b, float tolerance) => ApproxEqual(a, b, tolerance);

    public static bool NearlyEqual(Vector33 a, Vector33 b) => ApproxEqual(a, b);

    /// <summary>
    /// Rotates the point about the origin by the angle in radians (counter-clockwise).
    /// </summary>
    public static DoublePoint Rotate(DoublePoint p, double angle)
    {
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        return new DoublePoint(p.X * cos - p.Y * sin, p.X * sin + p.Y * cos);
    }

    public static Vector2F Rotate(Vector2F p, double angle)
    {
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        return new Vector2F((float)(p.X * cos - p.Y * sin), (float)(p.X * sin + p.Y * cos));
    }

    public static ClipperLib.IntPoint Rotate(ClipperLib.IntPoint p, double angle)
    {
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        return new ClipperLib.IntPoint((long)Math.Round(p.X * cos - p.Y * sin), (long)Math.Round(p.X * sin + p.Y * cos));
    }

    public static DoublePoint RotatePoint(DoublePoint p, double angle) => Rotate(p, angle);

    public static Vector22 RotatePoint(Vector22 p, double angle)
    {
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        return new Vector22((float)(p.X * cos - p.Y * sin), (float)(p.X * sin + p.Y * cos));
    }

    /// <summary>
    /// Component-wise minimum and maximum.
    /// </summary>
    public static DoublePoint Min(DoublePoint a, DoublePoint b)
    {
        return new DoublePoint(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
    }

    public static DoublePoint Max(DoublePoint a, DoublePoint b)
    {
        return new DoublePoint(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
    }

    /// <summary>
    /// Average of the points (the origin for none).
    /// </summary>
    public static Vector33 Centroid(IEnumerable<Vector33> points)
    {
        float x = 0f, y = 0f, z = 0f;
        int count = 0;
        foreach (Vector33 p in points)
        {
            x += p.X;
            y += p.Y;
            z += p.Z;
            count++;
        }
        if (count == 0)
        {
            return new Vector33(0f, 0f, 0f);
        }
        return new Vector33(x / count, y / count, z / count);
    }

    #endregion

    #region Transforms

    /// <summary>
    /// True when the transform holds a NaN, as its twin Mesh.IsMirrored tests (GeometryExtensions.ContainsNaN):
    /// MeshModel.HasTransform is false for a broken transform only, so a project's open
    /// (ObjectGroup.OptimizeChildren) drops broken meshes, not the untransformed ones.
    /// </summary>
    public static bool IsIdentity(Matrix42 m)
    {
        return GeometryExtensions.ContainsNaN(m);
    }

    /// <summary>
    /// True when the transform mirrors (its 3x3 part has a negative determinant), so triangles
    /// change winding and the front face must be flipped.
    /// </summary>
    public static bool IsMirrored(Matrix42 m)
    {
        double det = m.Row0.X * (m.Row1.Y * m.Row2.Z - m.Row1.Z * m.Row2.Y)
                   - m.Row0.Y * (m.Row1.X * m.Row2.Z - m.Row1.Z * m.Row2.X)
                   + m.Row0.Z * (m.Row1.X * m.Row2.Y - m.Row1.Y * m.Row2.X);
        return det < 0;
    }

    #endregion
}
