using System;
using SkiaSharp;

/// <summary>
/// Beam of a sprue/support connection in LinkMode.Arc: a closed tube from start to end whose
/// thickness runs smoothly from the start diameter through a middle diameter to the end diameter
/// (the thick-middle arm of the star sprue). The profile is the parabola through the three radii,
/// so a middle diameter equal to the mean of the ends gives a plain cone.
/// Vertex layout: 0 is the start centre, then RingCount + 1 rings of s vertices (s = (MeshDetail + 1) * 8)
/// from start to end, and last the end centre.
/// </summary>
[CriticalFeature(FCore.io.FTypes.FCylinderCapped)]
internal sealed class CurveShape3 : Mesh, IModelProvider
{
    /// <summary>Rings along the axis, start and end included, minus one.</summary>
    private const int RingCount = 8;

    private Vector3 start;
    private Vector3 end;
    private float startRadius;
    private float endRadius;
    private float middleRadius;

    /// <summary>The mesh a project file's reader makes before it reads the mesh in (GeometryBinaryReader.ReadList).</summary>
    public CurveShape3()
    {
    }

    /// <summary>
    /// Diameters as the connection passes them; a middle diameter of -1 (no width given) uses the
    /// mean of the two end diameters.
    /// </summary>
    public CurveShape3(SKColor color, Vector3 start, float startDiameter, Vector3 end, float endDiameter, float middleDiameter, bool optionA = false, bool optionB = false)
        : base(AppSettings.ReserveNextId(TriangleCount()), color)
    {
        // Coincident ends are nudged apart so the axis has a direction.
        if (start.Equals(end))
        {
            end += new Vector3(0.001f, 0.001f, 0.001f);
        }
        this.start = start;
        this.end = end;
        startRadius = ClampRadius(startDiameter / 2f);
        endRadius = ClampRadius(endDiameter / 2f);
        middleRadius = middleDiameter < 0f ? (startRadius + endRadius) / 2f : ClampRadius(middleDiameter / 2f);
        BuildGeometry();
    }

    public short PropertyCount => 0;

    public void LoadModel(IValueSetter setter)
    {
        if (!SerializationHelper.SkipBaseMembers)
        {
            base.LoadModel(setter);
        }
        SerializationHelper.ApplyDepth(setter, PropertyCount);
    }

    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseMembers)
        {
            base.ReadModel(reader);
        }
        SerializationHelper.CaptureDepth(reader);
        // Ends and radii back from the read vertices (see the layout above), so a later resize rebuilds the same tube.
        Vector3[] vertices = GetVertices();
        int s = (vertices.Length - 2) / (RingCount + 1);
        start = vertices[0];
        end = vertices[vertices.Length - 1];
        startRadius = (vertices[1] - start).Length();
        middleRadius = (vertices[1 + RingCount / 2 * s] - (start + end) * 0.5f).Length();
        endRadius = (vertices[1 + RingCount * s] - end).Length();
    }

    /// <summary>Sets the diameter at the start node and rebuilds the tube.</summary>
    public void SetStartRadius(float diameter)
    {
        startRadius = ClampRadius(diameter / 2f);
        Rebuild();
    }

    /// <summary>Sets the diameter at the end node and rebuilds the tube.</summary>
    public void SetEndRadius(float diameter)
    {
        endRadius = ClampRadius(diameter / 2f);
        Rebuild();
    }

    /// <summary>Sets the diameter half-way along the beam (the sprue's DiameterMiddle) and rebuilds the tube.</summary>
    public void SetArcAngle(float middleDiameter)
    {
        middleRadius = ClampRadius(middleDiameter / 2f);
        Rebuild();
    }

    private static int Segments() => (AppSettings.GetSettings().MeshDetail + 1) * 8;

    /// <summary>Two caps of s triangles and two triangles per segment between neighbouring rings.</summary>
    private static int TriangleCount() => Segments() * 2 + Segments() * RingCount * 2;

    private static float ClampRadius(float radius) => radius <= 0f ? 0.0005f : radius;

    /// <summary>Radius at t (0 start, 1 end): the parabola through the start, middle and end radii.</summary>
    private float RadiusAt(float t)
    {
        float r = startRadius * (2f * t - 1f) * (t - 1f)
                + middleRadius * 4f * t * (1f - t)
                + endRadius * t * (2f * t - 1f);
        return ClampRadius(r);
    }

    private void Rebuild()
    {
        BuildGeometry();
        Finish();
    }

    private void BuildGeometry()
    {
        int s = Segments();
        Vector3 axis = end - start;
        Vector3 direction = axis;
        direction.Normalize();
        // Any vector not parallel to the axis gives the ring plane.
        Vector3 helper = Math.Abs(direction.Z) < 0.9f ? Vector3.UnitZ : Vector3.UnitX;
        Vector3 u = Vector3.Cross(direction, helper);
        u.Normalize();
        Vector3 v = Vector3.Cross(direction, u);
        v.Normalize();

        int ringVertices = (RingCount + 1) * s;
        Vector3[] vertices = new Vector3[ringVertices + 2];
        vertices[0] = start;
        vertices[ringVertices + 1] = end;
        for (int ring = 0; ring <= RingCount; ring++)
        {
            float t = ring / (float)RingCount;
            Vector3 centre = start + axis * t;
            float radius = RadiusAt(t);
            for (int i = 0; i < s; i++)
            {
                double angle = 2.0 * Math.PI * i / s;
                vertices[1 + ring * s + i] = centre + u * (float)(Math.Cos(angle) * radius) + v * (float)(Math.Sin(angle) * radius);
            }
        }

        Triangle2[] triangles = new Triangle2[TriangleCount()];
        int k = 0;
        for (int i = 0; i < s; i++)
        {
            int next = (i + 1) % s;
            // Start cap, facing away from the end.
            SetTriangle(triangles, vertices, k++, 0, 1 + next, 1 + i);
            // End cap, facing away from the start.
            SetTriangle(triangles, vertices, k++, ringVertices + 1, 1 + RingCount * s + i, 1 + RingCount * s + next);
            for (int ring = 0; ring < RingCount; ring++)
            {
                int a = 1 + ring * s + i;
                int b = 1 + ring * s + next;
                int c = 1 + (ring + 1) * s + i;
                int d = 1 + (ring + 1) * s + next;
                SetTriangle(triangles, vertices, k++, a, b, d);
                SetTriangle(triangles, vertices, k++, a, d, c);
            }
        }

        SetVertices(vertices);
        SetTriangles(triangles);
        ClearTriangleLinks();
        LinkTriangles();
        RecalculateBounds();
    }

    private static void SetTriangle(Triangle2[] triangles, Vector3[] vertices, int index, int a, int b, int c)
    {
        triangles[index].VertexIndices[0] = a;
        triangles[index].VertexIndices[1] = b;
        triangles[index].VertexIndices[2] = c;
        Vector3 normal = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
        normal.Normalize();
        triangles[index].Normal = normal;
    }
}
