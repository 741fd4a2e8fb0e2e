/*
 * Recolors layer buffers in place for an inkjet machine and defines a plane-style geometry struct.
 * InkjetColorMapper reads three byte levels from the machine and, only when they differ from 0x00,
 * 0xFF and 0x7F, rewrites the pixels holding exactly those values. AxiralleToor keeps a direction,
 * an origin and a cached level and offers projection, signed distance, 2D coordinates on two basis
 * vectors, and ray and segment intersection, with the aliases at the end mapping onto these.
 */
using System;
using System.Collections.Generic;
using FCore.pelleria;
using SkiaSharp;

sealed class InkjetColorMapper : ExposureInfo
{
    /// <summary>
    /// The constructor overwrites these defaults; with them left as is, a remap would change
    /// nothing.
    /// </summary>
    private byte backgroundValue = 0x00;
    private byte modelValue = 0xFF;
    private byte supportValue = 0x7F;
    public bool recolorEnabled = false;

    public InkjetColorMapper(PrintProfile printProfile, Machine printMachine) : base(ResourceStrings2.mch(), true)
    {
        //inkjet 
        backgroundValue = Math.Clamp((byte)printMachine.InkjetBgColor, (byte)0x00, (byte)0xFF);   // background
        modelValue = Math.Clamp((byte)printMachine.InkjetModelColor, (byte)0x00, (byte)0xFF); // model
        supportValue = Math.Clamp((byte)printMachine.InkjetSupportColor, (byte)0x00, (byte)0xFF); // support
        // Recoloring turns on when any level differs; for example, 0, 127 and 255 leave it off and
        // the buffers untouched.
        recolorEnabled = (backgroundValue != 0 || supportValue != 127 || modelValue != 255);
    }

    private void RemapLevels(byte[] data)
    {
        // Only exact 0, 255 and 127 are replaced, and other grays pass through unchanged. Each
        // match tests the original byte and then continues, so a background remapped to 255 is not
        // remapped again as model.
        for (var i = 0; i < data.Length; i++)
        {
            byte preValue = data[i];
            if (preValue == 0x00) { data[i] = backgroundValue; continue; }      // background
            if (preValue == 0xFF) { data[i] = modelValue; continue; }      // model
            if (preValue == 127) { data[i] = supportValue; continue; }     // support
        }
    }

    public override void ProcessBuffer(byte[] data, int Layer)
    {
        if (!recolorEnabled) return;
        RemapLevels(data);
    }

    public override void ProcessBufferRange(byte[] data, int Layer, int count)
    {
        if (!recolorEnabled) return;
        RemapLevels(data);
    }
}

struct AxiralleToor
{
    Vector3 origin;
    float level;
    Vector3 direction;
    bool closed;
    bool flipped;
    float thickness;
    public SKColor StrokeColor;
    Vector3 basisU;
    Vector3 basisV;

    /// <summary>
    /// _d becomes the direction and _n the origin. level caches Dot(_n, _d), and the setters do not
    /// refresh it. The basis stays zero until ComputeParameterPairs sets it, so Interpolate returns
    /// the origin before then.
    /// </summary>
    public AxiralleToor(Vector3 _d, Vector3 _n)
    {                                                                     
        direction = _d;
        origin = _n;
        level = Vector3.Dot(_n, _d);
        flipped = false;
        closed = false;
        thickness = 2.0f;
        StrokeColor = SKColors.HotPink;
        basisU = Vector3.Zero2;
        basisV = Vector3.Zero2;
    }

    public readonly Vector3 GetOrigin() { return this.origin; }
    public void SetOrigin(Vector3 value) { origin = value; }
    public readonly float GetLevel() { return this.level; }
    public void SetLevel(float value) { level = value; }
    public readonly Vector3 GetDirection() { return this.direction; }
    public void SetDirection(Vector3 value) { direction = value; }
    public readonly bool IsClosed() { return this.closed; }
    public void SetClosed(bool value) { closed = value; }
    public readonly bool IsFlipped() { return this.flipped; }
    public void SetFlipped(bool value) { flipped = value; }
    public readonly float GetThickness() { return this.thickness; }
    public void SetThickness(float value) { thickness = value; }
    public readonly Vector3 GetBasisU() { return this.basisU; }
    public void SetBasisU(Vector3 value) { basisU = value; }
    public readonly Vector3 GetBasisV() { return this.basisV; }
    public void SetBasisV(Vector3 value) { basisV = value; }


    /// <summary>
    /// Signed offset along direction from origin; for example, origin (0,0,0), direction (0,0,1)
    /// and point (1,2,5) give 5.
    /// </summary>
    public float ProjectOffset(Vector3 _p)
    {
        var pl = Vector3.Subtract(_p, GetOrigin());
        return Vector3.Dot(pl, GetDirection());
    }

    public Vector3 ProjectPoint(Vector3 p)
    {
        var pl = Vector3.Subtract(p, GetOrigin());
        float t = Vector3.Dot(pl, GetDirection());
        return p + GetDirection() * t;
    }

    public float DistanceFromLevel(Vector3 p)
    {
        float sd = Vector3.Dot(p, GetDirection()) - GetLevel();
        return sd;
    }

    /// <summary>
    /// Sets the basis fields on this struct, so calling it on a copy leaves the original's basis
    /// unchanged.
    /// </summary>
    public List<Vector2> ComputeParameterPairs(List<Vector3> pl)
    {
        var tpl = GetEndpoints();
        SetBasisU(tpl.Item1);
        SetBasisV(tpl.Item2);
        List<Vector2> npl = new List<Vector2>();
        foreach (var p in pl)
        {
            Vector3 npt = ProjectPoint(p);
            Vector2 pt = default;
            pt.X = Vector3.Dot(npt - GetOrigin(), tpl.Item1);
            pt.Y = Vector3.Dot(npt - GetOrigin(), tpl.Item2);
            npl.Add(pt);
        }
        return npl;
    }

    public Vector3 Interpolate(Vector2 pts)
    {
        var p = GetOrigin() + GetBasisU() * pts.X + GetBasisV() * pts.Y;
        return p;
    }

    // ray-plane intersection
    public float IntersectRay(Ray pl)
    {
        // Returns the parameter along pl.abbi where Dot(point, direction) equals level, or -1 when
        // a >= 0 or the result is negative. For example, pl.origin (0,0,5), pl.abbi (0,0,-1),
        // direction (0,0,1) and level 0 give a = -1, b = 5, t = 5.
        float t = -1;
        var a = Vector3.Dot(pl.abbi, GetDirection());
        var b = Vector3.Dot(pl.origin, GetDirection());
        if (a >= 0) return -1;  // pln behind 
        float tmp = (GetLevel() - b) / a;
        if (tmp >= 0) return tmp;
        return t;
    }

    // ln-pln intersection
    public float IntersectSegment(Vector3 p1, Vector3 p2)
    {
        // A zero den means the segment is parallel to the plane. Only a strictly interior fraction
        // counts, so hits exactly at p1 or p2 also return -1.
        float den = Vector3.Dot(p2 - p1, GetDirection());
        if (den == 0) return -1;
        float tmp = Vector3.Dot(GetOrigin() - p1, GetDirection()) / den;
        if (tmp > 0)
        {
            if (tmp < 1)
                return tmp;
        }
        return -1;
    }

    public float IntersectLine(Ray pl)
    {
        float t = -1;
        var a = Vector3.Dot(pl.abbi, GetDirection());
        var b = Vector3.Dot(pl.origin, GetDirection());
        // Unlike IntersectRay, either sign of a is accepted, so a ray pointing away from direction
        // still hits when t >= 0.
        if (a == 0) return -1;
        float tmp = (GetLevel() - b) / a;
        if (tmp >= 0) return tmp;
        return t;
    }

    public Tuple<Vector3, Vector3> GetEndpoints()
    {
        Vector3 v;
        // Crossing with UnitX gives the first axis and crossing that with direction gives the
        // second, so both are unit vectors perpendicular to direction and to each other.
        Vector3 n1 = Vector3.Cross(Vector3.UnitX, GetDirection());
        var n2 = n1.Normalized(); var n3 = Vector3.Cross(n2, GetDirection());
        v = n3.Normalized();
        return new Tuple<Vector3, Vector3>(n2, v);
    }

    // The other names callers use for these members.
    public readonly Vector3 GetNormal() { return GetDirection(); }
    public void SetNormal(Vector3 value) { SetDirection(value); }
    public Tuple<Vector3, Vector3> GetPlaneAxes() { return GetEndpoints(); }
    public Vector3 ProjectToPlane(Vector3 p) { return ProjectPoint(p); }
    public float DistanceToPlane(Vector3 p) { return DistanceFromLevel(p); }
    public float Evaluate(Vector3 p) { return DistanceFromLevel(p); }
    public float SignedDistance(Vector3 p) { return DistanceFromLevel(p); }
    public List<Vector2> ToPlaneCoordinates(List<Vector3> points) { return ComputeParameterPairs(points); }
    public Vector3 FromPlaneCoordinates(Vector2 p) { return Interpolate(p); }
    public float IntersectRayLine(Ray ray) { return IntersectLine(ray); }
    public float IntersectEdge(Vector3 p1, Vector3 p2) { return IntersectSegment(p1, p2); }
}
