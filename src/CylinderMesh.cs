/*
 * Builds capped cylinder or cone meshes in two ways. An instance is generated at unit height along
 * Z with separate bottom and top radii, then stretched, rotated and moved onto its start-to-end
 * axis; its accessors read the radii and axis length back from fixed vertex positions, and area
 * and volume are cached until marked dirty. The static AppendMesh instead stamps copies of one
 * shared template, built on first use, into arrays the caller owns and advances the caller's
 * offsets. Both ways take their ring size from the MeshDetail setting: (MeshDetail + 1) * 8
 * segments.
 */
using System;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FCylinder)]
internal sealed class CylinderMesh : Mesh, IModelProvider
{
    /// <summary>
    /// Set by InitializeTemplate only after both template arrays are stored; AppendMesh and the
    /// count methods build the template while it is false.
    /// </summary>
    public static bool templateReady;

    /// <summary>
    /// Template layout for s segments: 0..s-1 bottom ring at height 0, s..2s-1 top ring at height
    /// 1, 2s bottom center, 2s+1 top center, with the rings on a unit circle.
    /// </summary>
    private static Vector3[] templateVertices;

    private static Triangle2[] templateTriangles;

    /// <summary>The mesh a project file's reader makes before it reads the mesh in (GeometryBinaryReader.ReadList).</summary>
    public CylinderMesh()
    {
    }

    /// <summary>
    /// The reserved id count equals the triangle count, segments * 4 = (MeshDetail + 1) * 32, for
    /// example 32 at MeshDetail 0.
    /// </summary>
    public CylinderMesh(SKColor color, Vector3 start, float startDiameter, Vector3 end, float endDiameter, bool optionA = false, bool optionB = false, float offset = 0f, bool optionC = false)
        : base(AppSettings.ReserveNextId((AppSettings.GetSettings().MeshDetail + 1) * 32), color)
    {
        // Equal ends would give a zero axis with no direction to rotate onto, so the end is nudged
        // by 0.001 on each axis.
        if (start.Equals(end))
        {
            end += new Vector3(0.001f, 0.001f, 0.001f);
        }
        Vector3 bottom = start;
        Vector3 top = end;
        // Non-positive diameters become 0.001, so neither radius read back later is 0, which
        // SetStartLength and SetEndLength divide by.
        if (startDiameter <= 0f)
        {
            startDiameter = 0.001f;
        }
        if (endDiameter <= 0f)
        {
            endDiameter = 0.001f;
        }
        float length = Math.Max((top - bottom).Length(), 0.001f);
        float startRadius = startDiameter / 2f;
        float endRadius = endDiameter / 2f;
        BackgroundJob.MeshTimer.Start();
        // The geometry is built at height 1 and stretched by length afterwards, so the offset goes
        // in unit space: length 10 and offset 1 give 0.1, which scales back to 1.
        BuildGeometry(offset / length, startRadius, endRadius);
        BackgroundJob.MeshTimer.Stop();
        // The Z stretch must come while the axis is still Z, and the move to the start comes last,
        // so the rotation turns about the bottom center.
        MatrixFactory scale = MatrixFactory.CreateAtPosition(1f, 1f, length, Vector3.Zero2, null);
        MatrixFactory rotation = MatrixFactory.CreateFromVectors(Vector3.UnitZ, top - bottom, Vector3.Zero2, null);
        MatrixFactory translation = MatrixFactory.CreateTranslated(bottom.X, bottom.Y, bottom.Height, null);
        ApplyMatrix(scale.GetMatrix());
        ApplyMatrix(rotation.GetMatrix());
        ApplyMatrix(translation.GetMatrix());
        SetBounds(new BoundingBox(new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 1f)));
    }

    /// <summary>
    /// The class adds no serialized members of its own, so 0 is passed as its member count in
    /// LoadModel.
    /// </summary>
    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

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
    }

    /// <summary>
    /// Hides the base duplicate to return the concrete type; the cast in CloneInternal expects the
    /// base clone to be a CylinderMesh.
    /// </summary>
    public new CylinderMesh Duplicate2()
    {
        return (CylinderMesh)CloneInternal();
    }

    protected override Mesh CloneInternal()
    {
        return (CylinderMesh)base.CloneInternal();
    }

    /// <summary>
    /// Vertex 0 and vertex Length/2 are the bottom and top centers in BuildGeometry's layout, so
    /// this is the transformed axis length.
    /// </summary>
    public float AxisLength()
    {
        return (TransformPoint(GetVertices()[0]) - TransformPoint(GetVertices()[GetVertices().Length / 2])).Length();
    }

    /// <summary>
    /// Vertex 1 is the first bottom ring point, so this is the bottom radius.
    /// </summary>
    public float FirstSegmentLength()
    {
        return (TransformPoint(GetVertices()[1]) - TransformPoint(GetVertices()[0])).Length();
    }

    /// <summary>
    /// Vertex Length/2 + 1 is the first top ring point, so this is the top radius.
    /// </summary>
    public float SecondSegmentLength()
    {
        return (GetTransformedVertex(GetVertices().Length / 2 + 1) - TransformPoint(GetVertices()[GetVertices().Length / 2])).Length();
    }

    public Vector3 FirstPoint()
    {
        return TransformPoint(GetVertices()[0]);
    }

    public Vector3 MiddlePoint()
    {
        return TransformPoint(GetVertices()[GetVertices().Length / 2]);
    }

    /// <summary>
    /// Moves each bottom ring vertex (1 to Length/2 - 1) along its line from the bottom center by
    /// wanted over current radius; a current 2 and wanted 3 give factor 1.5.
    /// </summary>
    public void SetStartLength(float length)
    {
        float factor = length / FirstSegmentLength();
        for (int i = 1; i < GetVertices().Length / 2; i++)
        {
            GetVertices()[i] = GetVertices()[0] + factor * (GetVertices()[i] - GetVertices()[0]);
        }
        Finish();
    }

    /// <summary>
    /// Does the same for the top ring, vertices Length/2 + 1 to the end, about the top center at
    /// Length/2.
    /// </summary>
    public void SetEndLength(float length)
    {
        float factor = length / SecondSegmentLength();
        for (int i = GetVertices().Length / 2 + 1; i < GetVertices().Length; i++)
        {
            GetVertices()[i] = GetVertices()[GetVertices().Length / 2] + factor * (GetVertices()[i] - GetVertices()[GetVertices().Length / 2]);
        }
        Finish();
    }

    /// <summary>
    /// Fills this mesh with a unit-height shape: bottom center 0, bottom ring 1..s, top center s+1,
    /// top ring s+2..2s+1, so Length/2 is the top center the accessors rely on. MeshDetail 0 gives
    /// 18 vertices and 32 triangles.
    /// </summary>
    private void BuildGeometry(float offset, float bottomRadius, float topRadius)
    {
        int segments = (AppSettings.GetSettings().MeshDetail + 1) * 8;
        int triangleCount = segments * 4;
        float[,] points = new float[segments * 2 + 2, 3];
        int vertexCount = segments * 2 + 2;
        int[,] faces = new int[segments * 4, 3];
        bool last;
        // Face rows come in four blocks of s: the bottom fan (0, i, i+1), the top fan around s+1
        // in reverse order, then two side triangles per quad; on the last segment each next-vertex
        // reference wraps to the ring's first vertex.
        for (int i = 1; i <= segments; i++)
        {
            last = false;
            if (i == segments)
            {
                last = true;
            }
            faces[i - 1, 0] = 0;
            faces[i - 1, 2] = i + 1;
            faces[i - 1, 1] = i;
            if (last)
            {
                faces[i - 1, 2] = 1;
            }
            faces[i - 1 + segments, 0] = segments + 1;
            faces[i - 1 + segments, 2] = segments + 1 + i;
            faces[i - 1 + segments, 1] = segments + 2 + i;
            if (last)
            {
                faces[i - 1 + segments, 1] = segments + 2;
            }
            faces[i - 1 + 2 * segments, 0] = i;
            faces[i - 1 + 2 * segments, 1] = i + (segments + 1);
            faces[i - 1 + 2 * segments, 2] = i + 1;
            if (last)
            {
                faces[i - 1 + 2 * segments, 2] = 1;
            }
            // The second side triangle keeps the first one's top vertex and shifts its other
            // corners one step along, closing the quad between bottom i, i+1 and top i, i+1.
            faces[i - 1 + 3 * segments, 0] = faces[i - 1 + 2 * segments, 0] + 1;
            faces[i - 1 + 3 * segments, 1] = faces[i - 1 + 2 * segments, 1];
            faces[i - 1 + 3 * segments, 2] = faces[i - 1 + 2 * segments, 2] + segments + 1;
            if (last)
            {
                faces[i - 1 + 3 * segments, 0] = 1;
                faces[i - 1 + 3 * segments, 2] = 2 + segments;
            }
        }
        Vector3 axis = Vector3.UnitZ;
        Vector3 bottomCenter = new Vector3(0f, 0f, 0f);
        Vector3 topCenter = new Vector3(0f, 0f, 1f);
        // Each ring vertex turns the previous direction one more step, so the bottom ring starts
        // at angle step, not 0; after s steps the direction is back at X, so the top ring's angles
        // match the bottom ring's.
        Matrix4 step = Matrix4.CreateRotation(axis, (float)(2.0 * Math.PI / (double)segments));
        Vector3 direction = Vector3.UnitX;
        for (int j = 0; j < vertexCount; j++)
        {
            if (j == 0)
            {
                points[j, 0] = bottomCenter.X;
                points[j, 1] = bottomCenter.Y;
                points[j, 2] = bottomCenter.Height;
            }
            else if (j == segments + 1)
            {
                points[j, 0] = topCenter.X;
                points[j, 1] = topCenter.Y;
                points[j, 2] = topCenter.Height;
            }
            else
            {
                direction = Vector3.Rotate(direction, step);
                Vector3 point = new Vector3(direction);
                if (j < segments + 1)
                {
                    point = Vector3.Multiply(point, bottomRadius);
                    point += bottomCenter;
                }
                else
                {
                    point = Vector3.Multiply(point, topRadius);
                    point += topCenter;
                }
                points[j, 0] = point.X;
                points[j, 1] = point.Y;
                points[j, 2] = point.Height;
            }
        }
        int[,] triangles = faces;
        SetVertices(new Vector3[vertexCount]);
        SetTriangles(new Triangle2[triangleCount]);
        ClearTriangleLinks();
        for (int k = 0; k < GetTriangles().Length; k++)
        {
            for (int corner = 0; corner < 3; corner++)
            {
                // Corners 1 and 2 are swapped on copy, which reverses each face row's winding.
                int source = corner;
                if (corner == 1)
                {
                    source = 2;
                }
                if (corner == 2)
                {
                    source = 1;
                }
                GetTriangles()[k].VertexIndices[corner] = triangles[k, source];
                GetVertices()[triangles[k, source]].X = points[triangles[k, source], 0];
                GetVertices()[triangles[k, source]].Y = points[triangles[k, source], 1];
                GetVertices()[triangles[k, source]].Height = points[triangles[k, source], 2];
            }
            // The normal is cross(row[2] - row[0], row[1] - row[0]), which fits the swapped stored
            // order A, B, C by the right-hand rule.
            Vector3 first = new Vector3(points[triangles[k, 0], 0], points[triangles[k, 0], 1], points[triangles[k, 0], 2]);
            Vector3 third = new Vector3(points[triangles[k, 2], 0], points[triangles[k, 2], 1], points[triangles[k, 2], 2]);
            Vector3 second = new Vector3(points[triangles[k, 1], 0], points[triangles[k, 1], 1], points[triangles[k, 1], 2]);
            Vector3 edge1 = third - first;
            Vector3 edge2 = second - first;
            Vector3 normal = Vector3.Cross(edge1, edge2);
            normal.Normalize();
            GetTriangles()[k].Normal = normal;
        }
        // A nonzero offset raises the lower half of the vertices (bottom center and ring) and
        // lowers the upper half, pulling both caps inward; a negative offset pushes them apart.
        if (offset != 0f)
        {
            int half = GetVertices().Length / 2;
            for (int l = 0; l < GetVertices().Length; l++)
            {
                if (l < half)
                {
                    GetVertices()[l].Height += offset;
                }
                else
                {
                    GetVertices()[l].Height -= offset;
                }
            }
        }
        // The neighbor links cleared before filling are rebuilt only once all indices and
        // positions are final.
        LinkTriangles();
    }

    /// <summary>
    /// Uses the mean of the two end radii r and the axis height h: 2πr² + 2πrh, so r = 1 and h = 2
    /// give 6π, about 18.85.
    /// </summary>
    public override float ComputeSurfaceArea()
    {
        if (areaDirty)
        {
            areaDirty = false;
            float radius = 0.5f * SecondSegmentLength() + 0.5f * FirstSegmentLength();
            SetArea(6.2831855f * radius * radius + 6.2831855f * radius * AxisLength());
        }
        return GetArea();
    }

    /// <summary>
    /// Gives πr²h with the same mean radius; r = 1 and h = 2 give about 6.28.
    /// </summary>
    public override float ComputeVolume()
    {
        if (volumeDirty)
        {
            volumeDirty = false;
            float radius = 0.5f * SecondSegmentLength() + 0.5f * FirstSegmentLength();
            float height = AxisLength();
            SetVolume((float)Math.PI * radius * radius * height);
        }
        return GetVolume();
    }

    /// <summary>
    /// Writes one cylinder from the template into the caller's arrays at vertexOffset and
    /// triangleOffset and advances both; SharedVertexCount and SharedFaceCount give the room each
    /// call needs.
    /// </summary>
    public static void AppendMesh(Triangle2[] triangles, Vector3[] vertices, ref int vertexOffset, ref int triangleOffset, ref Vector3 start, float startRadius, float endRadius, ref Vector3 end)
    {
        int segments = (AppSettings.GetSettings().MeshDetail + 1) * 8;
        int firstTriangle = triangleOffset;
        int firstVertex = vertexOffset;
        if (!templateReady)
        {
            InitializeTemplate(segments);
        }
        float length = (end - start).Length();
        Vector3 direction = end - start;
        direction.Normalize();
        Vector3 axis = Vector3.UnitZ;
        Matrix4 transform = Matrix4.CreateRotationBetween(ref axis, ref direction) * Matrix4.CreateTranslation(start.X, start.Y, start.Height);
        // The bottom ring gets startRadius and the top ring endRadius at height length; the bottom
        // ring's height and the bottom center are not written, so they end at the start point only
        // if those slots hold zero beforehand.
        for (int i = 0; i < templateVertices.Length; i++)
        {
            if (i < segments)
            {
                vertices[vertexOffset].X = templateVertices[i].X * startRadius;
                vertices[vertexOffset].Y = templateVertices[i].Y * startRadius;
            }
            else if (i < segments * 2 && i >= segments)
            {
                vertices[vertexOffset].X = templateVertices[i].X * endRadius;
                vertices[vertexOffset].Y = templateVertices[i].Y * endRadius;
                vertices[vertexOffset].Height = length;
            }
            else if (i == templateVertices.Length - 1)
            {
                vertices[vertexOffset].Height = length;
            }
            Vector3.Rotate(ref vertices[vertexOffset], ref transform, out vertices[vertexOffset]);
            vertexOffset++;
        }
        for (int j = 0; j < templateTriangles.Length; j++)
        {
            // Template indices are local to one cylinder, so vertex indices are shifted by this
            // block's first vertex and neighbor indices by its first triangle.
            triangles[triangleOffset].VertexIndices.A = templateTriangles[j].VertexIndices.A + firstVertex;
            triangles[triangleOffset].VertexIndices.B = templateTriangles[j].VertexIndices.B + firstVertex;
            triangles[triangleOffset].VertexIndices.C = templateTriangles[j].VertexIndices.C + firstVertex;
            triangles[triangleOffset].NeighborIndices.A = templateTriangles[j].NeighborIndices.A + firstTriangle;
            triangles[triangleOffset].NeighborIndices.B = templateTriangles[j].NeighborIndices.B + firstTriangle;
            triangles[triangleOffset].NeighborIndices.C = templateTriangles[j].NeighborIndices.C + firstTriangle;
            triangles[triangleOffset].Normal = triangles[triangleOffset].ComputeNormal(vertices);
            triangleOffset++;
        }
    }

    /// <summary>
    /// Builds the template on demand and returns its triangle count, 4 * s; SharedVertexCount
    /// likewise gives 2 * s + 2.
    /// </summary>
    public static int SharedFaceCount()
    {
        if (!templateReady)
        {
            InitializeTemplate((AppSettings.GetSettings().MeshDetail + 1) * 8);
        }
        if (templateTriangles != null)
        {
            return templateTriangles.Length;
        }
        return 0;
    }

    public static int SharedVertexCount()
    {
        if (!templateReady)
        {
            InitializeTemplate((AppSettings.GetSettings().MeshDetail + 1) * 8);
        }
        if (templateVertices != null)
        {
            return templateVertices.Length;
        }
        return 0;
    }

    public static void InitializeTemplate(int segments)
    {
        int vertexCount = segments * 2 + 2;
        int triangleCount = segments * 4;
        Vector3[] vertices = new Vector3[vertexCount];
        Triangle2[] triangles = new Triangle2[triangleCount];
        double step = 2.0 * Math.PI / (double)segments;
        // Ring angles start at 0, so vertex 0 is (1, 0); the top ring copies each point at height
        // 1.
        for (int i = 0; i < segments; i++)
        {
            double angle = (double)i * step;
            vertices[i].X = (float)Math.Cos((double)i * step);
            vertices[i].Y = (float)Math.Sin(angle);
            vertices[i + segments].X = vertices[i].X;
            vertices[i + segments].Y = vertices[i].Y;
            vertices[i + segments].Height = 1f;
        }
        vertices[segments * 2 + 1].Height = 1f;
        int topCenter = segments * 2 + 1;
        int bottomCenter = segments * 2;
        // Per segment j: two side triangles over the quad from j to (j + 1) mod s, one bottom cap
        // triangle to the bottom center and one top cap triangle to the top center.
        for (int j = 0; j < segments; j++)
        {
            int nextBottom = (j + 1) % segments;
            int nextTop = segments + (j + 1) % segments;
            int top = segments + j;
            triangles[j * 4].VertexIndices.A = j;
            triangles[j * 4].VertexIndices.B = nextBottom;
            triangles[j * 4].VertexIndices.C = nextTop;
            triangles[j * 4 + 1].VertexIndices.A = j;
            triangles[j * 4 + 1].VertexIndices.B = nextTop;
            triangles[j * 4 + 1].VertexIndices.C = top;
            triangles[j * 4 + 2].VertexIndices.A = j;
            triangles[j * 4 + 2].VertexIndices.B = bottomCenter;
            triangles[j * 4 + 2].VertexIndices.C = nextBottom;
            triangles[j * 4 + 3].VertexIndices.A = top;
            triangles[j * 4 + 3].VertexIndices.B = nextTop;
            triangles[j * 4 + 3].VertexIndices.C = topCenter;
        }
        for (int k = 0; k < triangles.Length; k++)
        {
            triangles[k].Normal = triangles[k].ComputeNormal(vertices);
        }
        FaceMesh.LinkNeighbors(triangles);
        templateVertices = vertices;
        templateTriangles = triangles;
        templateReady = true;
    }
}
