using System;
using System.Collections.Generic;

/// <summary>A circle in space: centre, unit normal of its plane and radius. IsValid is false when
/// the three points it was fitted to lie on one line.</summary>
public struct CircleFit
{
    public bool IsValid;
    public Vector3 Center;
    public Vector3 Normal;
    public float Radius;
}

/// <summary>Circles and arcs through picked points (array placement of supports).</summary>
public static class CircleGeometry
{
    /// <summary>The circle through three points (their circumcircle). Collinear or coincident
    /// points give an invalid result.</summary>
    public static CircleFit FitCircle(Vector3 p0, Vector3 p1, Vector3 p2)
    {
        CircleFit fit = default;
        Vector3 a = p1 - p0;
        Vector3 b = p2 - p0;
        Vector3 n = Vector3.Cross(a, b);
        float n2 = n.LengthSquared();
        if (n2 < 1e-12f)
        {
            return fit;
        }
        // c = p0 + (|a|^2 (b x n) + |b|^2 (n x a)) / (2 |n|^2)
        Vector3 offset = (a.LengthSquared() * Vector3.Cross(b, n) + b.LengthSquared() * Vector3.Cross(n, a)) / (2f * n2);
        fit.Center = p0 + offset;
        fit.Radius = offset.Length();
        fit.Normal = n.Normalized();
        fit.IsValid = true;
        return fit;
    }

    /// <summary><paramref name="count"/> points evenly around the circle, starting on the circle's
    /// local X axis and turning counter-clockwise about <paramref name="normal"/>.</summary>
    public static List<Vector3> CirclePoints(Vector3 center, Vector3 normal, float radius, int count)
    {
        List<Vector3> points = new List<Vector3>(Math.Max(count, 0));
        if (count <= 0)
        {
            return points;
        }
        Basis(normal, out Vector3 u, out Vector3 v);
        for (int i = 0; i < count; i++)
        {
            double t = 2.0 * Math.PI * i / count;
            points.Add(center + radius * ((float)Math.Cos(t) * u + (float)Math.Sin(t) * v));
        }
        return points;
    }

    /// <summary>
    /// <paramref name="count"/> + 1 points along the arc of the circle that starts at
    /// <paramref name="start"/>, passes <paramref name="middle"/> and ends at <paramref name="end"/>
    /// (both ends included).
    /// </summary>
    public static List<Vector3> ArcPoints(Vector3 center, Vector3 normal, Vector3 start, Vector3 middle, Vector3 end, float radius, int count)
    {
        List<Vector3> points = new List<Vector3>();
        if (count <= 0)
        {
            return points;
        }
        Vector3 n = normal.Normalized();
        Vector3 u = start - center;
        u -= Vector3.Dot(u, n) * n;
        if (u.LengthSquared() < 1e-12f)
        {
            Basis(n, out u, out _);
        }
        u = u.Normalized();
        Vector3 v = Vector3.Cross(n, u);
        double middleAngle = Angle(middle - center, u, v);
        double endAngle = Angle(end - center, u, v);
        // Counter-clockwise when the middle point comes before the end going that way, else clockwise.
        double sweep = middleAngle <= endAngle ? endAngle : endAngle - 2.0 * Math.PI;
        for (int i = 0; i <= count; i++)
        {
            double t = sweep * i / count;
            points.Add(center + radius * ((float)Math.Cos(t) * u + (float)Math.Sin(t) * v));
        }
        return points;
    }

    /// <summary>Angle of <paramref name="d"/> in the (u, v) plane, in [0, 2π).</summary>
    private static double Angle(Vector3 d, Vector3 u, Vector3 v)
    {
        double angle = Math.Atan2(Vector3.Dot(d, v), Vector3.Dot(d, u));
        return angle < 0 ? angle + 2.0 * Math.PI : angle;
    }

    /// <summary>Two unit vectors at right angles to each other and to <paramref name="normal"/>.</summary>
    private static void Basis(Vector3 normal, out Vector3 u, out Vector3 v)
    {
        Vector3 n = normal.Normalized();
        Vector3 helper = Math.Abs(n.X) < 0.9f ? Vector3.UnitX : Vector3.UnitY;
        u = Vector3.Cross(n, helper).Normalized();
        v = Vector3.Cross(n, u);
    }
}
