/*
 * Builds a triangle mesh of flat slabs that radiate from a common axis, and measures, rescales and
 * serializes it. The constructor sets the segment count first, because BuildGeometry reads it to
 * size its arrays. It then builds every slab in a local frame of unit height and stretches, turns
 * and moves that frame onto the segment from pt0 to pt1. ScaleX and ScaleY move the outer vertices
 * of the bottom and top edges. RefreshGeometry then marks the cached area and volume stale, so
 * ComputeSurfaceArea and ComputeVolume measure them again. LoadModel and ReadModel store only the
 * segment count after the base data.
 */
using FCore.io;
using SkiaSharp;
using System;

[CriticalFeatureAttribute(FTypes.FCylinderCross)]
internal sealed class CylinderCrossSupport : Mesh, IModelProvider
{
    /// <summary>
    /// Number of slabs around the axis. Each slab has 8 vertices and 12 triangles, so the base
    /// allocation of 12 * ns triangles matches what BuildGeometry creates.
    /// </summary>
    private int segmentCount;

    public CylinderCrossSupport(SKColor col, Vector3 pt0, float diam, Vector3 pt1, float wd, int ns, bool canRepair = false, bool directionInverted = false, float inset = 0f)
        : base(AppSettings.AllocateTriangles(12 * ns), col)
    {
        float radius = diam / 2.0f;
        float halfWidth = wd / 2.0f;

        this.SetSegmentCount(ns);

        // Build cylindrical member information
        Vector3 start = pt0;
        Vector3 end = pt1;
        Vector3 direction = end - start;

        float length = direction.Length();
        // The geometry is built with z running from 0 to 1 and is later scaled by length, so the
        // inset is passed as a fraction: an inset of 2 on a length of 10 gives 0.2. That puts the
        // bottom corners at z 0.2 and the top corners at 0.8, which become 2 and 8 after scaling.
        // Radius is passed as lengthX and halfWidth as lengthY.
        this.BuildGeometry(inset / length, radius, halfWidth);

        // Scaling comes first, while the member still lies along Z, so only its height stretches
        // to length. The rotation then turns Z onto pt1 - pt0, and the translation moves the base
        // to pt0.
        MatrixFactory scale = MatrixFactory.Scale(1f, 1f, length, default(Vector3), default(Guid?));
        MatrixFactory rotation = MatrixFactory.RotateBetween(Vector3.UnitZ, end - start, default(Vector3), default(Guid?));
        MatrixFactory translation = MatrixFactory.Translate(start.X, start.Y, start.Z, default(Guid?));

        this.ApplyMatrix(scale.ToMatrix());
        this.ApplyMatrix(rotation.ToMatrix());
        this.ApplyMatrix(translation.ToMatrix());

        // A fixed unit box in the local frame, not derived from diam or wd.
        this.SetBounds(
            new BoundingBox(
                new Vector3(-0.5f, -0.5f, 0.0f),
                new Vector3(0.5f, 0.5f, 1.0f)));
    }

    /// <summary>Number of cylinder segments</summary>
    public int GetSegmentCount()
    {
        return this.segmentCount;
    }

    public void SetSegmentCount(int v)
    {
        this.segmentCount = v;
    }

    public new short PropertyCount { get { return 1; } }

    /// <summary>
    /// Writes the base data unless SerializationHelper.SkipBase is set, then a header carrying
    /// PropertyCount, then the segment count. ReadModel must read in exactly this order.
    /// </summary>
    public new void LoadModel(IValueSetter sw)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.LoadModel(sw);
        }

        SerializationHelper.WriteHeader(sw, this.PropertyCount);
        sw.Assign(this.GetSegmentCount());
    }

    public new void ReadModel(IValueReader sw)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.ReadModel(sw);
        }

        SerializationHelper.ReadHeader(sw);
        this.SetSegmentCount(sw.ReadInt());
    }

    public CylinderCrossSupport Duplicate()
    {
        return (CylinderCrossSupport)(object)this.CloneInternal();
    }

    // Cloning.
    protected override Mesh CloneInternal()
    {
        // The cast throws InvalidCastException if base.CloneInternal returns an object of another
        // type.
        return (CylinderCrossSupport)(object)base.CloneInternal();
    }

    public void ScaleX(float scs)
    {
        // Rescales the bottom outer edge of every slab to length scs by moving vertices 1 and 2
        // along their edges away from vertices 0 and 3. The current length is measured on slab 0
        // only, since all slabs are built alike. For example, a current length of 2 with scs 3
        // gives a factor of 1.5, so vertex 1 ends up 1.5 times as far from vertex 0.
        float factor = scs / GetSideLengthX();
        for (int i = 0; i < GetSegmentCount(); i++)
        {
            GetVertices()[i * 8 + 1] = GetVertices()[i * 8 + 0] + factor * (GetVertices()[i * 8 + 1] - GetVertices()[i * 8 + 0]);
            GetVertices()[i * 8 + 2] = GetVertices()[i * 8 + 3] + factor * (GetVertices()[i * 8 + 2] - GetVertices()[i * 8 + 3]);
        }
        RefreshGeometry();
    }

    public void ScaleY(float scc)
    {
        // Works like ScaleX, but on the top edge: vertices 5 and 6 move relative to vertices 4 and
        // 7.
        float factor = scc / GetSideLengthY();
        for (int i = 0; i < GetSegmentCount(); i++)
        {
            GetVertices()[i * 8 + 5] = GetVertices()[i * 8 + 4] + factor * (GetVertices()[i * 8 + 5] - GetVertices()[i * 8 + 4]);
            GetVertices()[i * 8 + 6] = GetVertices()[i * 8 + 7] + factor * (GetVertices()[i * 8 + 6] - GetVertices()[i * 8 + 7]);
        }
        RefreshGeometry();
    }

    public float GetBaseWidth()
    {
        // With 8 vertices per slab, Length / 4 is 2 * segments. For 4 segments that is index 8,
        // which is corner 0 of slab 1, a quarter turn away from corner 0 of slab 0.
        return
            (TransformPoint(GetVertices()[0]) - TransformPoint(GetVertices()[GetVertices().Length / 4])).Length();
    }

    public float GetSideLengthX()
    {
        return
            (TransformPoint(GetVertices()[1]) - TransformPoint(GetVertices()[0])).Length();
    }

    public float GetSideLengthY()
    {
        return
            (TransformPoint(GetVertices()[5]) - TransformPoint(GetVertices()[4])).Length();
    }

    public void BuildGeometry(float inset, float lengthX, float lengthY)
    {
        int segments = GetSegmentCount();
        int vertexCount = 8 * segments;
        int triangleCount = 12 * segments;
        // Slab thickness is 0.4 * lengthX and is fixed at build time; ScaleX and ScaleY leave it
        // unchanged.
        float halfThickness = 0.2f * lengthX;

        SetVertices(new Vector3[vertexCount]);
        SetTriangles(new Triangle2[triangleCount]);
        // Must run after SetTriangles, so that each slot holds a Triangle2 before the loop below
        // writes into its VertexIndices.
        InitializeTriangles();

        // Corners 0 to 3 form the bottom quad at z = inset, reaching lengthX from the axis.
        // Corners 4 to 7 form the top quad at z = 1 - inset, reaching lengthY. Both quads span y
        // from -halfThickness to halfThickness.
        Vector3[] corners = new Vector3[8]
        {
            new Vector3(0.0f, -halfThickness, inset),
            new Vector3(lengthX, -halfThickness, inset),
            new Vector3(lengthX, halfThickness, inset),
            new Vector3(0.0f, halfThickness, inset),
            new Vector3(0.0f, -halfThickness, 1.0f - inset),
            new Vector3(lengthY, -halfThickness, 1.0f - inset),
            new Vector3(lengthY, halfThickness, 1.0f - inset),
            new Vector3(0.0f, halfThickness, 1.0f - inset)
        };

        // Mesh topology
        int[,] faces = new int[12, 3]
        {
            { 0, 2, 1 }, { 0, 3, 2 },
            { 4, 5, 6 }, { 4, 6, 7 },
            { 0, 1, 4 }, { 1, 5, 4 },
            { 1, 2, 5 }, { 2, 6, 5 },
            { 3, 6, 2 }, { 3, 7, 6 },
            { 0, 4, 7 }, { 0, 7, 3 }
        };

        // One normal per face row above, in the same order: bottom, top, then the sides at -Y, +X,
        // +Y and -X.
        Vector3[] normals =
        {
            -Vector3.UnitZ, -Vector3.UnitZ, Vector3.UnitZ, Vector3.UnitZ,
            -Vector3.UnitY, -Vector3.UnitY, Vector3.UnitX, Vector3.UnitX,
            Vector3.UnitY, Vector3.UnitY, -Vector3.UnitX, -Vector3.UnitX
        };

        for (int segment = 0; segment < segments; segment++)
        {
            // Slab k is turned about Z by k * 360 / segments degrees. With 4 segments the slabs
            // sit at 0, 90, 180 and 270 degrees and form a cross.
            Matrix4 rotation = Matrix4.CreateFromAxisAngle(
                Vector3.UnitZ,
                segment * (float)(2.0 * Math.PI / segments));

            for (int face = 0; face < 12; face++)
            {
                for (int corner = 0; corner < 3; corner++)
                {
                    // Indices are offset by 8 * segment, so each slab's triangles use only that
                    // slab's own vertices.
                    this.GetTriangles()[segment * 12 + face].VertexIndices[corner] = faces[face, corner] + 8 * segment;
                    this.GetTriangles()[segment * 12 + face].Normal = Vector3.Rotate(normals[face], rotation);
                }
            }

            for (int point = 0; point < 8; point++)
            {
                this.GetVertices()[segment * 8 + point] = Vector3.Rotate(corners[point], rotation);
            }
        }

        // This mesh has changed, so mark vertex and triangle arrays as dirty.
        UpdateGeometry();
    }

    public override float ComputeSurfaceArea()
    {
        // Return the precalculated value.
        // If the value hasn't been calculated yet, then calculate it then return.
        if (this.areaDirty)
        {
            this.areaDirty = false;

            // Size is the mean of the bottom and top outer edge lengths. For example, edges of 2
            // and 1, a base width of 0.5 and 4 segments give an area of 2 * 1.5 * 0.5 * 4 = 6.
            float size = 0.5f * this.GetSideLengthY() + 0.5f * this.GetSideLengthX();

            this.SetArea(2 * size * this.GetBaseWidth() * this.GetSegmentCount());
        }

        return this.GetArea();
    }

    public override float ComputeVolume()
    {
        if (this.volumeDirty)
        {
            this.volumeDirty = false;

            float size = 0.5f * this.GetSideLengthY() + 0.5f * this.GetSideLengthX();
            // The thickness is the 0.4·lengthX BuildGeometry gave, measured between vertices 0 and 3
            // because ScaleX and ScaleY change the edge lengths but not the thickness.
            float thickness = (TransformPoint(GetVertices()[3]) - TransformPoint(GetVertices()[0])).Length();

            this.SetVolume(size * thickness * this.GetSegmentCount() * this.GetBaseWidth());
        }

        return this.GetVolume();
    }

    /// <summary>Fills the triangle array with unset triangles (every index -1) before BuildGeometry sets them.</summary>
    private void InitializeTriangles()
    {
        Triangle2[] triangles = GetTriangles();
        for (int i = 0; i < triangles.Length; i++)
        {
            triangles[i] = new Triangle2(-1, -1, -1, Vector3.Zero2);
        }
    }

    /// <summary>After the vertices moved: area and volume are measured again and the buffers are uploaded again.</summary>
    private void RefreshGeometry()
    {
        // Clears both caches, so the next ComputeSurfaceArea or ComputeVolume call measures the
        // moved vertices.
        areaDirty = true;
        volumeDirty = true;
        Finish();
    }

    private void UpdateGeometry() => RefreshGeometry();
}
