using System;

/// <summary>
/// Plain value holder. No setter checks ranges, so nothing here keeps minvalue &lt;= currentvalue
/// &lt;= maxvalue or the alarm bounds inside the limits.
/// </summary>
internal sealed class ControlSettings
{
	private string _type;
	private double _currentValue;
	private double _defaultValue;
	private double _maxValue;
	private double _minValue;
	private double _maxAlarmValue;
	private double _minAlarmValue;
	private double _stepValue;
	private int _decimal;
	private string _tooltip;
	private string _showName;
	private string _unit;
	private bool _visible;
	private bool _enable;

	public string Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	public double currentvalue
	{
		get
		{
			return _currentValue;
		}
		set
		{
			_currentValue = value;
		}
	}

	public double defaultvalue
	{
		get
		{
			return _defaultValue;
		}
		set
		{
			_defaultValue = value;
		}
	}

	public double maxvalue
	{
		get
		{
			return _maxValue;
		}
		set
		{
			_maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return _minValue;
		}
		set
		{
			_minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return _maxAlarmValue;
		}
		set
		{
			_maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return _minAlarmValue;
		}
		set
		{
			_minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return _stepValue;
		}
		set
		{
			_stepValue = value;
		}
	}

	public int @decimal
	{
		get
		{
			return _decimal;
		}
		set
		{
			_decimal = value;
		}
	}

	public string tooltip
	{
		get
		{
			return _tooltip;
		}
		set
		{
			_tooltip = value;
		}
	}

	public string showname
	{
		get
		{
			return _showName;
		}
		set
		{
			_showName = value;
		}
	}

	public string Unit
	{
		get
		{
			return _unit;
		}
		set
		{
			_unit = value;
		}
	}

	public bool visible
	{
		get
		{
			return _visible;
		}
		set
		{
			_visible = value;
		}
	}

	public bool enable
	{
		get
		{
			return _enable;
		}
		set
		{
			_enable = value;
		}
	}
}

internal sealed class PolylineRenderer : IconDrawer
{
	protected override void OnPaintContent()
	{
		bool visible = false;
		string name = EncodedStringTable.LookupString(-2032505798);
		float thickness = 1f;
		DrawPolygon(new SkiaSharp.SKPoint[4]
		{
			new SkiaSharp.SKPoint(0.2f, 0f),
			new SkiaSharp.SKPoint(1f, 0.2f),
			new SkiaSharp.SKPoint(1f, 0.9f),
			new SkiaSharp.SKPoint(0.2f, 0.15f)
		}, ColorPalette.GetPrimaryPaint(), visible, name, thickness);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.45f, 0.35f),
			new SkiaSharp.SKPoint(0.4f, 0.8f),
			new SkiaSharp.SKPoint(0.1f, 0.5f)
		}, ColorPalette.GetSecondaryPaint(), visible, name, thickness);
	}
}

internal sealed class ArcRenderer : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawDot(new SkiaSharp.SKPoint(0.25f, 0.5f), 0.8f, ColorPalette.GetStrokePaint(), false);
		DrawDot(new SkiaSharp.SKPoint(0.75f, 0.5f), 0.8f, DrawingHelpers.Brighten(ColorPalette.GetStrokePaint(), -30), false);
	}
}

internal class AttributeDescriber
{
	public virtual bool ApplyValues(string[] setvalues) => __ndbace9d0c02850d72a861630(setvalues);

	// ApplyValues under the name some argument records override; a base call parses the values.
	public virtual bool __ndbace9d0c02850d72a861630(params string[] setvalues)
	{
		foreach (System.Reflection.PropertyInfo property in GetType().GetProperties())
		{
			System.Collections.Generic.IEnumerable<System.Attribute> customAttributes = System.Reflection.CustomAttributeExtensions.GetCustomAttributes((System.Reflection.MemberInfo)property);
			if (customAttributes == null)
				continue;
			if (System.Linq.Enumerable.Count<System.Attribute>(customAttributes) <= 0)
				continue;
			// Only the first attribute counts. If it is not a PropertyEditorBase, the cast throws.
			PropertyEditorBase propertyAttributes = (PropertyEditorBase) System.Linq.Enumerable.First<System.Attribute>(customAttributes);
			// Every entry is checked again for every tagged property. One malformed entry fails
			// the whole call, and properties already set stay set.
			foreach (string str in setvalues)
			{
				if (!str.Contains(EncodedStringTable.LookupString(-2032523668)))
				{
					AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523676) + str);
					return false;
				}
				// "a=" splits to one part and "a=b=c" to three, so both are rejected.
				string[] strArray = str.Split('=', System.StringSplitOptions.RemoveEmptyEntries);
				if (strArray.Length != 2)
				{
					AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523708) + str);
					return false;
				}
				// Keys match without regard to case.
				if (strArray[0].ToLower().Equals(propertyAttributes.Key.ToLower()) && !propertyAttributes.TrySetValue(this, property, strArray[1]))
					return false;
			}
		}
		return true;
	}

	public string DescribeProperties()
	{
		string str1 = string.Empty;
		foreach (System.Reflection.PropertyInfo property in GetType().GetProperties())
		{
			System.Collections.Generic.IEnumerable<System.Attribute> customAttributes = System.Reflection.CustomAttributeExtensions.GetCustomAttributes((System.Reflection.MemberInfo)property);
			if (customAttributes != null && System.Linq.Enumerable.Count<System.Attribute>(customAttributes) > 0)
			{
				PropertyEditorBase propertyAttributes = (PropertyEditorBase) System.Linq.Enumerable.First<System.Attribute>(customAttributes);
				str1 = str1 + propertyAttributes.FormatValue(this, property) + EncodedStringTable.LookupString(-2032513257);
			}
		}
		// The separator is added after each entry and one trailing character is dropped, so the
		// separator must stay one character long.
		return StringUtil.RemoveLastChars(str1, 1);
	}

	public void Configure(IFrameSettings xmlNode)
	{
	}
}

internal sealed class FigureRenderer : IconDrawer
{
	protected override void OnPaintContent()
	{
		SkiaSharp.SKColor color = SkiaSharp.SKColors.Gray;
		// Two 105° arcs start 180° apart, so they face each other on the same ellipse.
		DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 75f, 105f, 2f);
		DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 255f, 105f, 2f);
		float thickness = 1f;
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0f, 0.5f),
			new SkiaSharp.SKPoint(0.4f, 0.5f),
			new SkiaSharp.SKPoint(0.2f, 0.2f)
		}, color, false, EncodedStringTable.LookupString(-2032505798), thickness);
		DrawPolygon(new SkiaSharp.SKPoint[3]
		{
			new SkiaSharp.SKPoint(0.6f, 0.5f),
			new SkiaSharp.SKPoint(1f, 0.5f),
			new SkiaSharp.SKPoint(0.8f, 0.8f)
		}, color, false, EncodedStringTable.LookupString(-2032505798), thickness);
	}
}

internal sealed class GeometryHelper
{
    public static float Epsilon = 1E-07f;

    /// <summary>
    /// Returns how many points of the segment start-end lie on the circle (0, 1 or 2), with Start
    /// as the nearer hit and End as the farther. For radius 1, center (0,0), start (-2,0), end
    /// (2,0): c = 3, b = -2, discriminant = 1, t = 1 and 3, giving (-1,0) and (1,0).
    /// </summary>
    public static Keyframe IntersectSegmentCircle(double radius, DoublePoint start, DoublePoint end, DoublePoint center)
    {
        DoublePoint segment = end - start, offset = start - center;
        // The direction is normalized so that t counts distance from start, which is what lets it
        // be compared with the segment length below.
        DoublePoint direction = segment.Normalized();
        double c = DoublePoint.Dot(offset, offset) - radius * radius;
        double b = DoublePoint.Dot(direction, offset);
        double discriminant = b * b - c;
        if (discriminant < 0)
        {
            return new Keyframe(0);
        }
        else if (discriminant == 0)
        {
            double t = -b;
            segment = end - start;
            double length = segment.Length();
            if (t < 0 || t > length) return new Keyframe(0);
            return new Keyframe(1, start + t * direction);
        }
        // The roots of t² + 2bt + c = 0 are -b ± sqrt(discriminant), and t1 <= t2.
        double root = Math.Sqrt(discriminant);
        double t1 = -b - root;
        double t2 = -b + root;
        segment = end - start;
        double segmentLength = segment.Length();
        Keyframe result = new Keyframe(0);
        bool firstFound = false;

        if (t1 >= 0 && t1 <= segmentLength)
        {
            firstFound = true;
            result.Count++;
            result.Start = start + t1 * direction;
        }
        if (t2 >= 0 && t2 <= segmentLength)
        {
            result.Count++;
            // If only the far root lies on the segment, it goes into Start, so Start always holds
            // the first hit found.
            if (firstFound)
                result.End = start + t2 * direction;
            else
                result.Start = start + t2 * direction;
        }
        return result;
    }

    /// <summary>
    /// Returns where the ray meets the plane through point with the given normal. lam solves
    /// Dot(Origin + lam * Direction, normal) = Dot(normal, point).
    /// </summary>
    public static Vector33 IntersectLines(InverseRay ray, Vector33 normal, Vector33 point)
    {
        float originDot = Vector33.Dot(ray.Origin, normal);
        float directionDot = Vector33.Dot(ray.Direction, normal);
        float planeOffset = -1f * Vector33.Dot(normal, point);
        // A ray parallel to the plane, within Epsilon, gets new Vector33() instead of a hit.
        if (Math.Abs(directionDot) < Epsilon)
        {
            return new Vector33();
        }

        float lam = -(originDot + planeOffset) / directionDot;
        return ray.Origin + lam * ray.Direction;
    }

    /// <summary>
    /// this method calculates the closest point to a point 
    /// on the line joining p1 and p2
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="p"></param>
    /// <returns>
    /// the closest point to the point p on the line joining P1 and P2
    /// </returns>
    public static Vector33 ClosestPointOnSegment(Vector33 p1, Vector33 p2, Vector33 p)
    {
        Vector33 w = new(p2 - p1);
        float lam = -1 * (Vector33.Dot(p1 - p, p2 - p1)) / w.LengthSquared();
        // lam is the projection parameter, clamped to the segment. For p1 (0,0,0), p2 (2,0,0) and
        // p (1,1,0), lam = 2 / 4 = 0.5, giving (1,0,0).
        if (lam > 1) return p2;
        if (lam < 0) return p1;
        return p1 + (p2 - p1) * lam;
    }

    /// <summary>
    /// Tests segment p0-p1 against triangle q0, q1, c, with b used as the plane normal. t is where
    /// the segment crosses the plane, and it must lie in [0,1].
    /// </summary>
    public static bool SegmentsIntersect(Vector33 p0, Vector33 p1, Vector33 q0, Vector33 q1, Vector33 c, Vector33 b)
    {
        Vector33 s = q1 - q0;
        Vector33 w = c - q0;
        Vector33 r = p1 - p0;
        float denominator, t, u;
        Vector33 v = p0 - q0;
        float ac = -1 * (Vector33.Dot(v, b));
        denominator = Vector33.Dot(b, r);
        if (Math.Abs(denominator) < Epsilon) return false;
        t = ac / denominator;
        if ((t > 1) || (t < 0))
            return false;
        Vector33 hit = p0 + t * r;
        float k = Vector33.Dot(s, s);
        float l = Vector33.Dot(s, w);
        float m = Vector33.Dot(w, w);
        Vector33 n = hit - q0;
        float o = Vector33.Dot(n, s);
        float p = Vector33.Dot(n, w);
        // Solves hit - q0 = u*s + delta*w for the barycentric weights. The hit is inside the
        // triangle when u >= 0, delta >= 0 and u + delta <= 1.
        float x = l * l - k * m;
        u = (l * p - m * o) / x;
        float delta = (l * o - k * p) / x;
        if ((u < 0) || (u > 1))
            return false;
        if ((delta < 0) || ((u + delta) > 1))
            return false;
        return true;
    }
}
