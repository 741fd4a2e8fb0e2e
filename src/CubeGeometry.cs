/*
 * Builds a box mesh of 12 flat-shaded triangles, uploaded once by the constructor, and draws it
 * after setting a lit segment on the measurement service. TransformVertices stretches the template
 * vertices along a segment from bpos to epos and appends them, with offset triangles, to
 * caller-owned arrays.
 */
using System.Collections.Generic;
internal sealed class CubeGeometry : ConfigFlags {
    public int FacePairCount = 6;
    public CubeGeometry()
        : base(EncodedStringTable.LookupString(-2032456250)) {
        BuildGeometry();
        UploadBuffers();
    }
    public override void BuildGeometry() {
        TriangleIndices face;
        // With FacePairCount 6 this gives 6*2*3 = 36 slots, one per corner of the 12 triangles
        // below.
        Vertices = new Vector33[FacePairCount * 2 * 3];
        Normals = new Vector33[Vertices.Length];
        // Half-extent 0.5: corners span x 0..1 and y, z -0.5..0.5, so the box starts at the origin
        // along X.
        float num = 0.5f;
        List<Vector33> list = new List<Vector33>();
        list.Add(new Vector33(0f, -1f * num, -1f * num));
        list.Add(new Vector33(2f * num, -1f * num, -1f * num));
        list.Add(new Vector33(2f * num, 1f * num, -1f * num));
        list.Add(new Vector33(0f, 1f * num, -1f * num));
        list.Add(new Vector33(0f, -1f * num, 1f * num));
        list.Add(new Vector33(2f * num, -1f * num, 1f * num));
        list.Add(new Vector33(2f * num, 1f * num, 1f * num));
        list.Add(new Vector33(0f, 1f * num, 1f * num));
        // Triangle pairs cover the faces y=-0.5, x=1, y=0.5, x=0, z=-0.5 and z=0.5, in that order.
        List<TriangleIndices> list2 = new List<TriangleIndices> {
            new TriangleIndices(0, 1, 5),
            new TriangleIndices(0, 5, 4),
            new TriangleIndices(1, 2, 6),
            new TriangleIndices(1, 6, 5),
            new TriangleIndices(2, 3, 7),
            new TriangleIndices(2, 7, 6),
            new TriangleIndices(3, 0, 4),
            new TriangleIndices(3, 4, 7),
            new TriangleIndices(0, 3, 2),
            new TriangleIndices(0, 2, 1),
            new TriangleIndices(4, 5, 6),
            new TriangleIndices(4, 6, 7)
        };
        // Each triangle gets its own three vertices (slots 3i..3i+2), so every corner can carry
        // its face's normal.
        for (int i = 0; i < list2.Count; i++) {
            for (int k = 0; k < 3; k++) {
                Vertices[i * 3 + k] = list[(face = list2[i])[k]];
            }
        }
        for (int j = 0; j < Vertices.Length / 3; j++) {
            Vector33 edge = Vertices[j * 3 + 1] - Vertices[j * 3];
            Vector33 vector = Vertices[j * 3 + 2] - Vertices[j * 3];
            // For triangle (0,1,5): edge (1,0,0) and vector (1,0,1) give cross (0,-1,0), pointing
            // out of the y=-0.5 face.
            Vector33 normal = Vector33.Cross(edge, vector).Normalized();
            Normals[j * 3] = normal;
            Normals[j * 3 + 1] = normal;
            Normals[j * 3 + 2] = normal;
        }
    }
    public void DrawFace(Vector33 location, Vector33 direction, float lightWidth, float lightHeight, SkiaSharp.SKColor lightColor) {
        // Begin runs lazily, only when the base reports it is still needed.
        if (NeedsBegin) {
            Begin();
        }
        // Offset 0; DrawFaceWithFlags is identical except it passes its offsetInBytes here.
        ServiceRegistry.GetMeasurement().PlaceSegment(location, direction, lightWidth, lightHeight, DrawingHelpers.ToNormalizedRgba(lightColor), 0u);
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, GetVertexCount());
        AppStartup.GetThemeManager().BindVertexArray(0);
        ServiceRegistry.GetMeasurement().Reset();
    }
    public void DrawFaceWithFlags(Vector33 location, Vector33 direction, float lightWidth, float lightHeight, SkiaSharp.SKColor lightColor, uint offsetInBytes) {
        if (NeedsBegin) {
            Begin();
        }
        ServiceRegistry.GetMeasurement().PlaceSegment(location, direction, lightWidth, lightHeight, DrawingHelpers.ToNormalizedRgba(lightColor), offsetInBytes);
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, GetVertexCount());
        AppStartup.GetThemeManager().BindVertexArray(0);
        ServiceRegistry.GetMeasurement().Reset();
    }
    /// <summary>
    /// Writes from nCounter and triCounter onward and advances both, so the arrays must have room
    /// for the template's vertices and triangles; num and num2 keep the starting counts for index
    /// offsets.
    /// </summary>
    public void TransformVertices(Triangle2[] triL, Vector33[] nvL, ref int nCounter, ref int triCounter, ref Vector33 bpos, ref Vector33 epos, float step1, float step2) {
        int num = triCounter;
        int num2 = nCounter;
        Vector33 delta = epos - bpos;
        Vector22 projected = delta.GetXy();
        float lenXZ = projected.Length();
        projected = delta.GetXy();
        // rotation is the unit direction of delta in XY; lenXZ is the length of that XY
        // projection.
        Direction2D rotation = projected.Normalized();
        for (int i = 0; i < TemplateVertices.Length; i++) {
            float sl = TemplateVertices[i].X;
            nvL[nCounter].X = TemplateVertices[i].X * lenXZ;
            nvL[nCounter].Y = TemplateVertices[i].Y * step2;
            nvL[nCounter].Z = TemplateVertices[i].Z * step1;
            // Standard 2D rotation; e.g. bpos (0,0,0), epos (3,4,2): lenXZ 5, rotation (0.6,0.8),
            // template X=1 scales to 5, rotates to (3,4), and Z gains 2, landing on epos.
            float rotatedX = nvL[nCounter].X * rotation.X - nvL[nCounter].Y * rotation.Y;
            float rotatedY = nvL[nCounter].X * rotation.Y + nvL[nCounter].Y * rotation.X;
            nvL[nCounter].X = rotatedX;
            nvL[nCounter].Y = rotatedY;
            nvL[nCounter].X += bpos.X;
            nvL[nCounter].Y += bpos.Y;
            nvL[nCounter].Z += bpos.Z;
            // Only vertices at the template's far end (X above 0.5) are lifted by the height
            // change.
            if (sl > 0.5f) {
                nvL[nCounter].Z += delta.Z;
            }
            nCounter++;
        }
        for (int j = 0; j < TemplateTriangles.Length; j++) {
            // Vertex indices shift by the starting vertex count, edge indices by the starting
            // triangle count.
            triL[triCounter].VertexIndices.A = TemplateTriangles[j].VertexIndices.A + num2;
            triL[triCounter].VertexIndices.B = TemplateTriangles[j].VertexIndices.B + num2;
            triL[triCounter].VertexIndices.C = TemplateTriangles[j].VertexIndices.C + num2;
            triL[triCounter].EdgeIndices.A = TemplateTriangles[j].EdgeIndices.A + num;
            triL[triCounter].EdgeIndices.B = TemplateTriangles[j].EdgeIndices.B + num;
            triL[triCounter].EdgeIndices.C = TemplateTriangles[j].EdgeIndices.C + num;
            // Uses nvL, so the vertex loop must run before this one.
            triL[triCounter].Normal = triL[triCounter].ComputeNormal(nvL);
            triCounter++;
        }
    }
    public override void DrawBatch(Matrix42 voxel, Vector4 sizes, uint offset) {
        ServiceRegistry.GetExporter().Refresh(voxel, sizes, offset, GetVertexCount());
    }
}
