/*
 * Builds a capped three-band mesh, swept around the Z axis over unit height, and then places it
 * between two points by scale, rotation and translation. The bottom, middle and top bands each
 * have their own radius. The Scale methods resize one band by multiplying its vertices' X and Y,
 * choosing vertices by their local Z. Those three radii are what it writes to settings, after the
 * base model's data when the float-format check fails.
 */
using System.Collections.Generic;
using FCore.io;

/// <summary>
/// CylinderPrimitive
/// </summary>
[FileType(FTypes.FCylinderCapped)]
internal sealed class CylinderPrimitive : MeshModel, ISerializableSettings
{
    private float _topRadius;
    private float _bottomRadius;
    private float _length;

    /// <summary>
    /// ctor
    /// </summary>
    public CylinderPrimitive(SkiaSharp.SKColor color, Vector33 mpa, float a, Vector33 mpb, float b, float bcs,
           bool ig = false, bool ieop = false) : base(color)
    {
        // a and b arrive as diameters and are halved to radii; bcs is halved too, and BuildMesh
        // uses the value kept as length as the middle band's radius.
        SetBottomRadius(a / 2f);
        SetTopRadius(b / 2f);
        SetLength(bcs / 2f);
        Vector33 mpa1 = mpa;
        Vector33 mpb1 = mpb;
        BuildMesh(GetBottomRadius(), GetLength(), GetTopRadius());
        // The mesh is one unit tall, so scaling Z by the mpa-to-mpb distance stretches it to span
        // the two points; the rotation turns Z onto that direction, and the translation moves the
        // base to mpa.
        float vv = (mpb1 - mpa1).Magnitude();
        Matrix42 dca = Matrix42.CreateScale(1f, 1f, vv, Vector33.Zero);
        Matrix42 mptp = Matrix42.CreateRotation(Vector33.UnitZ, mpb1 - mpa1, Vector33.Zero);
        Matrix42 sas = Matrix42.CreateTranslation(mpa1.X, mpa1.Y, mpa1.Z);
        MultiplyTransform(dca);
        MultiplyTransform(mptp);
        MultiplyTransform(sas);
        // These bounds are the fixed local unit box, whatever the radii are.
        SetBounds(new BoundingBox2(new Vector33(-0.5f, -0.5f, 0f), new Vector33(0.5f, 0.5f, 1f)));
    }

    /// <summary>
    /// For reading / writing MachineX file
    /// </summary>
    public short PropertyCount => 3;

    /// <summary>
    /// Write
    /// </summary>
    public void Serialize(SettingsWriter wtr)
    {
        if (!SerializationHelper.SettingsFitsInFloatFormat)
        {
            base.Serialize(wtr);
        }

        // The floats are written as length, top radius, bottom radius, and Deserialize reads them
        // back in that order; PropertyCount 3 matches them.
        SerializationHelper.ApplyDepth(wtr, PropertyCount);

        wtr.WriteFloat(GetLength());
        wtr.WriteFloat(GetTopRadius());
        wtr.WriteFloat(GetBottomRadius());
    }

    /// <summary>
    /// Read
    /// </summary>
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SettingsFitsInFloatFormat)
        {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);

        // Only the stored values change here; this method does not rebuild the mesh.
        SetLength(reader.ReadFloat());
        SetTopRadius(reader.ReadFloat());
        SetBottomRadius(reader.ReadFloat());
    }

    /// <summary>
    /// GetTopRadius
    /// </summary>
    public float GetTopRadius()
    {
        return _topRadius;
    }

    /// <summary>
    /// SetTopRadius
    /// </summary>
    public void SetTopRadius(float width)
    {
        _topRadius = width;
    }

    /// <summary>
    /// GetBottomRadius
    /// </summary>
    public float GetBottomRadius()
    {
        return _bottomRadius;
    }

    /// <summary>
    /// SetBottomRadius
    /// </summary>
    public void SetBottomRadius(float width)
    {
        _bottomRadius = width;
    }

    /// <summary>
    /// GetLength
    /// </summary>
    public float GetLength()
    {
        return _length;
    }

    /// <summary>
    /// SetLength
    /// </summary>
    public void SetLength(float size)
    {
        _length = size;
    }

    /// <summary>
    /// Copy
    /// </summary>
    public CylinderPrimitive Copy()
    {
        // Base CloneCore has to return a CylinderPrimitive, or the casts here and in CloneCore
        // throw InvalidCastException.
        return (CylinderPrimitive)CloneCore();
    }

    /// <summary>
    /// CloneCore
    /// </summary>
    protected override MeshModel CloneCore()
    {
        return (CylinderPrimitive)base.CloneCore();
    }

    /// <summary>
    /// BuildMesh
    /// </summary>
    public void BuildMesh(float at, float bt, float cs)
    {
        // This is the number of segments around the axis: MeshDetail 0 gives 8, and MeshDetail 2
        // gives 24.
        int t1 = (SceneState.GetSettings().MeshDetail + 1) * 8; // Subdivision detail
        List<Vector33> t2 = new List<Vector33>();
        // The profile in the XZ plane runs from the axis at Z 0, out through the bands at Z 0.1 to
        // 0.9, and back to the axis at Z 1, so the sweep closes both caps.
        t2.Add(Vector33.Zero);
        t2.Add(new Vector33(at, 0f, 0f));
        t2.Add(new Vector33(at, 0f, 0.1f));
        t2.Add(new Vector33(bt, 0f, 0.3f));
        t2.Add(new Vector33(bt, 0f, 0.7f));
        t2.Add(new Vector33(cs, 0f, 0.9f));
        t2.Add(new Vector33(cs, 0f, 1f));
        t2.Add(Vector33.UnitZ);
        List<Vector33> t = t2; // setup shape
        List<Triangle6> t3 = TriangleFactory.SweepAroundAxis(t1, Vector33.Zero, Vector33.UnitZ, t, null); // Setup path
        List<Triangle6> p = t3;
        SetMesh(p);
    }

    /// <summary>
    /// ScaleBottom
    /// </summary>
    public void ScaleBottom(float newWidth)
    {
        // ratio is new over old, so the stored radius becomes newWidth (old 2, new 3 gives 1.5).
        // Only vertices below Z 0.25 move, which are the rings at 0 and 0.1.
        float ratio = newWidth / GetBottomRadius();
        SetBottomRadius(ratio * GetBottomRadius());
        for (int i = 0; i < GetVertices().Length; i++)
        {
            // Bottom.
            if (GetVertices()[i].Z < 0.25f)
            {
                GetVertices()[i].Y *= ratio;
                GetVertices()[i].X *= ratio;
            }
        }

        Process();
    }

    /// <summary>
    /// ScaleTop
    /// </summary>
    public void ScaleTop(float newWidth)
    {
        float ratio = newWidth / GetTopRadius();
        SetTopRadius(ratio * GetTopRadius());
        for (int i = 0; i < GetVertices().Length; i++)
        {
            // Top.
            if (GetVertices()[i].Z > 0.75f)
            {
                GetVertices()[i].Y *= ratio;
                GetVertices()[i].X *= ratio;
            }
        }

        Process();
    }

    /// <summary>
    /// ScaleLength
    /// </summary>
    public void ScaleLength(float newWidth)
    {
        // The stored value is half a width, so newWidth is compared with twice it: stored 1.5 and
        // newWidth 6 give ratio 2 and stored 3. The rings at Z 0.3 and 0.7 move.
        float ratio = newWidth / (GetLength() * 2);
        SetLength(ratio * GetLength());
        for (int i = 0; i < GetVertices().Length; i++)
        {
            // Center.
            if (GetVertices()[i].Z > 0.25f && GetVertices()[i].Z < 0.75f)
            {
                GetVertices()[i].Y *= ratio;
                GetVertices()[i].X *= ratio;
            }
        }

        Process();
    }

    /// <summary>
    /// GetAxisLength
    /// </summary>
    public float GetAxisLength()
    {
        // Measures the unit axis from the origin to UnitZ as mapped by TransformPoint.
        Vector33 lp = TransformPoint(Vector33.Zero);
        return (TransformPoint(Vector33.UnitZ) - lp).Magnitude();
    }
}
