/*
 * Builds and draws line geometry in which every segment becomes six vertices, each carrying a
 * position, the segment's normalized direction and a color. The Build methods turn polygons, arrow
 * lines, arcs, a cube or a square into endpoint pairs and pass them to BuildMesh, which fills the
 * three vertex arrays and sets count. Begin then fills buffers vbo1 to vbo3 from those arrays
 * under the handle vao, in attribute slots 0, 1 and 2, and Refresh fills the same buffers again.
 * The instance draw methods bind vao and issue count vertices as triangles. The static helpers
 * compose a model matrix and draw one of the shared meshes from AppHost.Current().Meshes between
 * BeginModel and EndModel.
 */
using System.Collections.Generic;

internal sealed partial class WireMesh(string name) : MeshBase(name) {
    /// <summary>
    /// Filled by BuildMesh with six entries per segment. It stays null until a Build method has
    /// run, which Begin checks before doing anything.
    /// </summary>
    private Vector3[] positions;
    /// <summary>
    /// Unit direction of each vertex's segment, repeated on all six vertices of that segment.
    /// </summary>
    private Vector3[] directions;
    /// <summary>
    /// One color per vertex; entries beyond the supplied colors keep their default values.
    /// </summary>
    private Vector3[] colors;

    /// <summary>
    /// Does nothing until BuildMesh has run. Binds vao, then binds and fills one buffer per array
    /// in slot order 0, 1, 2, and resets both bindings to 0 at the end.
    /// </summary>
    public override void Begin() {
        if (positions == null)
            return;
        AppHost.DrawSink().QueryCount(1, out vao);
        AppHost.DrawSink().BindVertexArray(vao);

        vbo1 = AppHost.DrawSink().GetErrorCode();
        vbo2 = AppHost.DrawSink().GetErrorCode();
        vbo3 = AppHost.DrawSink().GetErrorCode();

        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo1);
        AppHost.DrawSink().BufferData(BufferTarget.ArrayBuffer, (nint)(positions.Length * Vector3.SizeInBytes), positions, BufferUsage.StaticDraw);
        // Slot 0 reads three floats per vertex with a stride of one Vector3 and offset 0. The
        // directions slot below differs only by passing true as the fourth argument.
        AppHost.DrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.DrawSink().DrawElements(0);

        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo2);
        AppHost.DrawSink().BufferData(BufferTarget.ArrayBuffer, (nint)(directions.Length * Vector3.SizeInBytes), directions, BufferUsage.StaticDraw);
        AppHost.DrawSink().SetUniformArray(1, 3, ArrayUniform.Float, true, Vector3.SizeInBytes, 0);
        AppHost.DrawSink().DrawElements(1);

        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo3);
        AppHost.DrawSink().BufferData(BufferTarget.ArrayBuffer, (nint)(colors.Length * Vector3.SizeInBytes), colors, BufferUsage.StaticDraw);
        AppHost.DrawSink().SetUniformArray(2, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.DrawSink().DrawElements(2);

        AppHost.DrawSink().BindVertexArray(0);
        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    /// <summary>
    /// Begin must have run first, since vbo1 to vbo3 are assigned only there; the buffers are then
    /// refilled from whatever the arrays hold now.
    /// </summary>
    protected override void Refresh() {
        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo1);
        AppHost.DrawSink().BufferData(BufferTarget.ArrayBuffer, (nint)(positions.Length * Vector3.SizeInBytes), positions, BufferUsage.StreamDraw);
        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo2);
        AppHost.DrawSink().BufferData(BufferTarget.ArrayBuffer, (nint)(directions.Length * Vector3.SizeInBytes), directions, BufferUsage.StreamDraw);
        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo3);
        AppHost.DrawSink().BufferData(BufferTarget.ArrayBuffer, (nint)(colors.Length * Vector3.SizeInBytes), colors, BufferUsage.StaticDraw);
        AppHost.DrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    /// <summary>
    /// Draws count vertices, six per segment, from the vao set up in Begin; IsReady decides whether
    /// anything is drawn.
    /// </summary>
    public void Draw() {
        if (!IsReady())
            return;

        AppHost.DrawSink().BindVertexArray(vao);

        AppHost.DrawSink().DrawArrays(DrawCall.Triangles, 0, count);
        AppHost.DrawSink().BindVertexArray(0);
    }

    /// <summary>
    /// Same draw as Draw, wrapped in BeginModel and EndModel so the transform and alpha apply only
    /// to this mesh.
    /// </summary>
    public void DrawWithTransform(Matrix4 transform, float alpha) {
        if (!IsReady())
            return;
        Graphics2.GetRenderer().BeginModel(transform, alpha);
        AppHost.DrawSink().BindVertexArray(vao);

        AppHost.DrawSink().DrawArrays(DrawCall.Triangles, 0, count);
        AppHost.DrawSink().BindVertexArray(0);
        Graphics2.GetRenderer().EndModel();
    }

    public void DrawSegment(Vector3 position, float width, float height, Vector3 normal, float alpha) {
        if (!IsReady())
            return;
        // Scales the mesh in x and y, turns its z axis onto normal and moves it to position,
        // composed in the order written.
        Matrix4 model = Matrix4.CreateScale(width, height, 1f) * MatrixFactory.RotationFromTo(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        Graphics2.GetRenderer().BeginModel(model, alpha);

        AppHost.DrawSink().BindVertexArray(vao);
        AppHost.DrawSink().DrawArrays(DrawCall.Triangles, 0, count);
        AppHost.DrawSink().BindVertexArray(0);
        Graphics2.GetRenderer().EndModel();
    }

    public void BuildMesh(Vector3[] segmentEnds, Vector3[] segmentColors) {
        // Endpoints come in pairs, so an odd trailing point is dropped; for example 5 points give
        // 2 segments and 12 vertices.
        int segmentCount = segmentEnds.Length / 2;
        positions = new Vector3[segmentCount * 6];
        directions = new Vector3[segmentCount * 6];
        for (int i = 0; i < segmentCount; i++) {
            Vector3 start = segmentEnds[2 * i];
            Vector3 end = segmentEnds[2 * i + 1];
            Vector3 direction = (end - start).Normalized();
            // Two triangles per segment are built only from start and end, as (start, end, end)
            // and (start, end, start), and all six vertices share one direction.
            positions[i * 6] = start;
            positions[i * 6 + 1] = end;
            positions[i * 6 + 2] = end;
            positions[i * 6 + 3] = start;
            positions[i * 6 + 4] = end;
            positions[i * 6 + 5] = start;
            for (int k = 0; k < 6; k++)
                directions[i * 6 + k] = direction;
        }
        colors = new Vector3[segmentCount * 6];
        // With null colors every color entry keeps its default value; otherwise color i fills
        // vertices 6i to 6i+5.
        if (segmentColors != null)
            for (int i = 0; i < segmentColors.Length; i++) {
                Vector3 color = segmentColors[i];
                colors[i * 6] = color;
                colors[i * 6 + 1] = color;
                colors[i * 6 + 2] = color;
                colors[i * 6 + 3] = color;
                colors[i * 6 + 4] = color;
                colors[i * 6 + 5] = color;
            }

        // count is the vertex total the draw calls use, for example 12 for 2 segments.
        count = positions.Length;
    }

    /// <summary>
    /// Turns the facets into a closed outline and leaves the mesh unchanged when support is null or
    /// has no facets.
    /// </summary>
    public void BuildFromPolygon(SupportMesh support, Matrix4 rotation, Vector3 color) {
        if (support == null || support.Facets.Length == 0)
            return;
        int pointCount = support.Facets.Length;
        Vector3[] ends = new Vector3[2 * pointCount];
        Vector3[] segmentColors = new Vector3[pointCount];
        int endIndex = 0;
        int colorIndex = 0;
        for (int i = 0; i < support.Facets.Length; i++) {
            // The modulo wraps the last point back to the first, so with 4 facets i = 3 connects
            // to 0, and n facets give n segments.
            int next = (i + 1) % support.Facets.Length;
            ends[endIndex].x = support.Facets[i].x;
            ends[endIndex].y = support.Facets[i].y;
            // Both ends sit at height support.Scale before the rotation is applied.
            ends[endIndex].Height = support.Scale;
            ends[endIndex] = Vector3.Rotate(ends[endIndex], rotation);
            ends[endIndex + 1].x = support.Facets[next].x;
            ends[endIndex + 1].y = support.Facets[next].y;
            ends[endIndex + 1].Height = support.Scale;
            ends[endIndex + 1] = Vector3.Rotate(ends[endIndex + 1], rotation);
            segmentColors[colorIndex] = color;
            endIndex += 2;
            colorIndex++;
        }

        BuildMesh(ends, segmentColors);
    }

    /// <summary>
    /// Makes one segment per ArrowLine, with its color converted by BitmapHelpers.ToNormalizedRgb;
    /// a null or empty list keeps the previous mesh.
    /// </summary>
    public void BuildFromSegments(List<ArrowLine> lines) {
        if (lines == null || lines.Count == 0)
            return;

        Vector3[] ends = new Vector3[2 * lines.Count];
        Vector3[] segmentColors = new Vector3[lines.Count];

        int endIndex = 0, colorIndex = 0;
        foreach (ArrowLine line in lines) {
            ends[endIndex] = line.Start;
            ends[endIndex + 1] = line.End;
            segmentColors[colorIndex] = BitmapHelpers.ToNormalizedRgb(line.ColorD);
            endIndex += 2;
            colorIndex++;
        }

        BuildMesh(ends, segmentColors);
    }

    /// <summary>
    /// Points lie on a unit circle in the xy plane, from angle 0 up to angle. For example, angle 2π
    /// with 4 segments gives a step of π/2 and a square through (1,0), (0,1), (-1,0), (0,-1). With
    /// 0 segments the arrays are empty and count becomes 0.
    /// </summary>
    public void BuildCircle(double angle, int segments) {
        Vector3[] ends = new Vector3[segments * 2];

        double step = angle / segments;
        for (int i = 0; i < segments; i++) {
            float x1 = (float)(System.Math.Cos(step * i));
            float y1 = (float)(System.Math.Sin(step * i));
            float x2 = (float)(System.Math.Cos(step * (i + 1)));
            float y2 = (float)(System.Math.Sin(step * (i + 1)));

            ends[i * 2] = new(x1, y1, 0);
            ends[i * 2 + 1] = new(x2, y2, 0);
        }

        BuildMesh(ends, null);
    }

    public void BuildCube() {
        // 24 endpoints form the 12 edges of a unit cube centered at the origin: four on z = -0.5,
        // four on z = 0.5 and four joining them, giving 72 vertices.
        Vector3[] ends = new Vector3[]{
            //Back
            new(-0.5f,-0.5f,-0.5f),new(0.5f,-0.5f,-0.5f),
            new(0.5f,-0.5f,-0.5f), new(0.5f,0.5f,-0.5f),
            new(0.5f,0.5f,-0.5f), new(-0.5f,0.5f,-0.5f),
            new(-0.5f,0.5f,-0.5f),new(-0.5f,-0.5f,-0.5f),
            //Forward
            new(-0.5f,-0.5f,0.5f),new(0.5f,-0.5f,0.5f),
            new(0.5f,-0.5f,0.5f),new(0.5f,0.5f,0.5f),
            new(0.5f,0.5f,0.5f),new(-0.5f,0.5f,0.5f),
            new(-0.5f,0.5f,0.5f),new(-0.5f,-0.5f,0.5f),
            new(-0.5f,-0.5f,0.5f),new(-0.5f,-0.5f,-0.5f),
            new(0.5f,-0.5f,0.5f),new(0.5f,-0.5f,-0.5f),
            new(0.5f,0.5f,0.5f),new(0.5f,0.5f,-0.5f),
            new(-0.5f,0.5f,0.5f),new(-0.5f,0.5f,-0.5f),
        };
        BuildMesh(ends, null);
    }

    public void BuildSquare() {
        // The four edges of a unit square in the z = 0 plane, giving 24 vertices.
        Vector3[] ends = new Vector3[]{
            new(-0.5f,-0.5f,0f),new(0.5f,-0.5f,0f),
            new(0.5f,-0.5f,0f), new(0.5f,0.5f,0f),
            new(0.5f,0.5f,0f), new(-0.5f,0.5f,0f),
            new(-0.5f,0.5f,0f),new(-0.5f,-0.5f,0f),
        };
        BuildMesh(ends, null);
    }

    /// <summary>
    /// Draws the shared LineMesh stretched along the segment. Segments shorter than 0.001 are
    /// skipped, which also avoids normalizing a near-zero delta.
    /// </summary>
    public static void DrawLine(Vector3 from, Vector3 to, Color4 color, float alpha) {
        Vector3 delta = to - from;
        if (delta.Length() < 0.001f)
            return;

        // Scales x by the length, turns x onto the direction and moves the result to from. For
        // example, from (1,0,0) to (1,3,0) scales x by 3 and turns x onto y.
        Matrix4 model = Matrix4.CreateScale(delta.Length(), 1, 1) * MatrixFactory.RotationFromTo(Vector3.UnitX, delta.Normalized(), Vector3.Zero2) * Matrix4.CreateTranslation(from);
        Graphics2.GetRenderer().BeginModel(model, color, alpha);
        AppHost.Current().Meshes.LineMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }

    /// <summary>
    /// Scales x and y by size, keeps z, turns z onto normal and places the shared PointMesh at
    /// position.
    /// </summary>
    public static void DrawPoint(Vector3 position, Vector3 normal, float size, Color4 color, float alpha) {
        Matrix4 model = Matrix4.CreateScale(size, size, 1) * MatrixFactory.RotationFromTo(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        Graphics2.GetRenderer().BeginModel(model, color, alpha);
        AppHost.Current().Meshes.PointMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }

    /// <summary>
    /// Applies the same transform as DrawPoint to the shared MarkerMesh.
    /// </summary>
    public static void DrawMarker(Vector3 position, Vector3 normal, float size, Color4 color, float alpha) {
        Matrix4 model = Matrix4.CreateScale(size, size, 1) * MatrixFactory.RotationFromTo(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        Graphics2.GetRenderer().BeginModel(model, color, alpha);
        AppHost.Current().Meshes.MarkerMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }

    /// <summary>
    /// Index variant of DrawLine: it builds the same model matrix and passes index to BeginModel in
    /// place of a color and alpha.
    /// </summary>
    public static void DrawLineIndexed(Vector3 from, Vector3 to, uint index) {
        Vector3 delta = to - from;
        Matrix4 model = Matrix4.CreateScale(delta.Length(), 1, 1) * MatrixFactory.RotationFromTo(Vector3.UnitX, delta.Normalized(), Vector3.Zero2) * Matrix4.CreateTranslation(from);
        Graphics2.GetRenderer().BeginModel(model, index);
        AppHost.Current().Meshes.LineMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }

    /// <summary>
    /// Uses the DrawMarker transform but passes index to BeginModel in place of a color and alpha.
    /// </summary>
    public static void DrawMarkerIndexed(Vector3 position, Vector3 normal, float size, uint index, float alpha) {
        Matrix4 model = Matrix4.CreateScale(size, size, 1) * MatrixFactory.RotationFromTo(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        Graphics2.GetRenderer().BeginModel(model, index);
        AppHost.Current().Meshes.MarkerMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }

    /// <summary>
    /// There is no rotation here: PlaneMesh is scaled per axis by size, moved to position and drawn
    /// with alpha 1.
    /// </summary>
    public static void DrawPlane(Vector3 size, Vector3 position, Color4 color) {
        Matrix4 model = Matrix4.CreateScale(size) * Matrix4.CreateTranslation(position);
        Graphics2.GetRenderer().BeginModel(model, color, 1f);
        AppHost.Current().Meshes.PlaneMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }

    /// <summary>
    /// Scales QuadMesh in x and y only, leaves z unscaled and applies no rotation.
    /// </summary>
    public static void DrawQuad(Vector2 size, Vector3 position, Color4 color, float alpha) {
        Matrix4 model = Matrix4.CreateScale(size.x, size.y, 1) * Matrix4.CreateTranslation(position);
        Graphics2.GetRenderer().BeginModel(model, color, alpha);
        AppHost.Current().Meshes.QuadMesh.Draw();
        Graphics2.GetRenderer().EndModel();
    }
}
