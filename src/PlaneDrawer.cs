/*
 * Draws flat rectangles as textured or coloured quads. BuildQuads turns each placement into two
 * triangles at a fixed z, BuildTexCoords adds matching texture coordinates, and SetBuffers stores
 * both and sets Capacity. Begin must then upload the stored arrays into a vertex array before any
 * draw. Every instance draw is gated by UpdateIfNeeded, binds the quad shader with a transform and
 * colour, and draws Capacity vertices. The static sprite methods draw the shared
 * AppHost.ajpy().pdd.SelectionBox quad, rotated to face a normal, not the instance they are called
 * on.
 */
using System;
using System.Collections.Generic;

internal sealed class PlaneDrawer : MeshBase
{
    public PlaneDrawer(string name) : base(name)
    {
    }

    private Vector3[] vertices;
    private Vector2[] texCoords;

    public override void Begin()
    {
        // BuildQuads or SetBuffers must run first, since this reads vertices and texCoords.
        AppHost.GetGlDrawSink().QueryCount(1, out this.vao);
        AppHost.GetGlDrawSink().BindVertexArrayObject(this.vao);
        this.vbo1 = AppHost.GetGlDrawSink().GetErrorCode();
        this.vbo2 = AppHost.GetGlDrawSink().GetErrorCode();
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, this.vbo1);
        // Positions go to slot 0 with 3 floats per vertex, stride Vector3.SizeInBytes and offset
        // 0.
        AppHost.GetGlDrawSink().SetBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(this.vertices.Length * Vector3.SizeInBytes), this.vertices, BufferUsage.StaticDraw);
        AppHost.GetGlDrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetGlDrawSink().DrawElements(0);
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, this.vbo2);
        // Texture coordinates go to slot 1 with 2 floats per vertex; this slot passes true where
        // slot 0 passes false.
        AppHost.GetGlDrawSink().SetBufferData<Vector2>(BufferTarget.ArrayBuffer, new IntPtr(this.texCoords.Length * Vector2.SizeInBytes), this.texCoords, BufferUsage.StaticDraw);
        AppHost.GetGlDrawSink().SetUniformArray(1, 2, ArrayUniform.Float, true, Vector2.SizeInBytes, 0);
        AppHost.GetGlDrawSink().DrawElements(1);
        // Binding 0 afterwards leaves no vertex array or buffer bound, so later calls cannot
        // change this setup.
        AppHost.GetGlDrawSink().BindVertexArrayObject(0);
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void Refresh()
    {
    }

    public void PopTransform()
    {
        if (!this.UpdateIfNeeded())
            return;

        AppHost.GetGlDrawSink().BindVertexArrayObject(this.vao);
        // Capacity is the vertex count, so two placements give 12 vertices and 4 triangles.
        AppHost.GetGlDrawSink().DrawArrays(DrawCall.Triangles, 0, this.Capacity);
        AppHost.GetGlDrawSink().BindVertexArrayObject(0);
    }

    public void DrawWithTransform(Matrix4 transform)
    {
        if (!this.UpdateIfNeeded())
            return;

        // The plain draw passes opaque black with false; the coloured draw passes the caller's
        // colour with true.
        Graphics2.GetQuadShader().ApplyQuadState(transform, new Vector4(0f, 0f, 0f, 1f), false);
        this.PopTransform();
        Graphics2.GetQuadShader().Unbind();
    }

    public void DrawWithColor(Matrix4 transform, Vector4 color)
    {
        if (!this.UpdateIfNeeded())
            return;

        Graphics2.GetQuadShader().ApplyQuadState(transform, color, true);
        this.PopTransform();
        Graphics2.GetQuadShader().Unbind();
    }

    public void DrawAt(float scaleX, float scaleY, float x, float y, float z)
    {
        if (!this.UpdateIfNeeded())
            return;

        // Scales x and y, keeps z at 1, then translates to (x, y, z).
        var transform = Matrix4.CreateScale(scaleX, scaleY, 1f) * Matrix4.CreateTranslation(x, y, z);
        this.DrawWithTransform(transform);
    }

    public void DrawAtWithColor(float scaleX, float scaleY, float x, float y, float z, Vector4 color)
    {
        if (!this.UpdateIfNeeded())
            return;

        var transform = Matrix4.CreateScale(scaleX, scaleY, 1f) * Matrix4.CreateTranslation(x, y, z);
        this.DrawWithColor(transform, color);
    }

    public static void DrawSprite(Vector3 position, float scaleX, float scaleY, Vector3 normal)
    {
        // The quads lie in a plane of constant z, so aligning UnitZ with normal turns the quad to
        // face along normal.
        var transform = Matrix4.CreateScale(scaleX, scaleY, 1f) * MatrixFactory.AlignVectorsRotation(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        Graphics2.GetQuadShader().ApplyQuadState(transform, new Vector4(1f, 1f, 1f, 1f), false);
        AppHost.ajpy().pdd.SelectionBox.PopTransform();
        Graphics2.GetQuadShader().Unbind();
    }

    public static void DrawSpriteWithColor(Vector3 position, float scaleX, float scaleY, Vector3 normal, Vector4 color)
    {
        var transform = Matrix4.CreateScale(scaleX, scaleY, 1f) * MatrixFactory.AlignVectorsRotation(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        Graphics2.GetQuadShader().ApplyQuadState(transform, color, true);
        AppHost.ajpy().pdd.SelectionBox.PopTransform();
        Graphics2.GetQuadShader().Unbind();
    }

    public static void DrawSpriteLayer(Vector3 position, float scaleX, float scaleY, Vector3 normal, uint layer)
    {
        var transform = Matrix4.CreateScale(scaleX, scaleY, 1f) * MatrixFactory.AlignVectorsRotation(Vector3.UnitZ, normal, Vector3.Zero2) * Matrix4.CreateTranslation(position);
        // Sets depth testing, then passes layer with RenderLayer.Picking to the collision service
        // before the shared quad is drawn; OnLoad and ApplyDepthTest follow the draw.
        AppHost.GetGlDrawSink().BindBuffer(BufferBinding.DepthTest);
        ServiceRegistry.GetCollision().ApplyState(transform, RenderLayer.Picking, layer, false);
        AppHost.ajpy().pdd.SelectionBox.PopTransform();
        ServiceRegistry.GetCollision().OnLoad();
        AppHost.ajpy().pdd.ApplyDepthTest();
    }

    public void BuildTexCoords(Vector3[] polygonArray)
    {
        // Integer division by 6: with 8 vertices one quad is filled and the last two stay at
        // (0,0).
        var textCoordsArray = new Vector2[polygonArray.Length];
        for (var i = 0; i < textCoordsArray.Length / 6; i++)
        {
            // The order matches the corners from BuildQuads (min-min, max-min, max-max, then
            // min-min, max-max, min-max), so each rectangle maps the whole texture once.
            textCoordsArray[i * 6] = new Vector2(0, 0);
            textCoordsArray[i * 6 + 1] = new Vector2(1, 0);
            textCoordsArray[i * 6 + 2] = new Vector2(1, 1);
            textCoordsArray[i * 6 + 3] = new Vector2(0, 0);
            textCoordsArray[i * 6 + 4] = new Vector2(1, 1);
            textCoordsArray[i * 6 + 5] = new Vector2(0, 1);
        }

        SetBuffers(polygonArray, textCoordsArray);
    }

    public void BuildQuads(List<Placement> vertexIndices, float vertexSize)
    {
        // An empty list gives empty arrays and a Capacity of 0.
        var vertexArray = new Vector3[vertexIndices.Count * 6];
        var counter = 0;
        foreach (var v in vertexIndices)
        {
            // vertexSize is used as the z of every corner, not as a size.
            vertexArray[counter * 6] = new Vector3(v.Min.X, v.Min.Y, vertexSize);
            vertexArray[counter * 6 + 1] = new Vector3(v.Max.X, v.Min.Y, vertexSize);
            vertexArray[counter * 6 + 2] = new Vector3(v.Max.X, v.Max.Y, vertexSize);
            vertexArray[counter * 6 + 3] = new Vector3(v.Min.X, v.Min.Y, vertexSize);
            vertexArray[counter * 6 + 4] = new Vector3(v.Max.X, v.Max.Y, vertexSize);
            vertexArray[counter * 6 + 5] = new Vector3(v.Min.X, v.Max.Y, vertexSize);
            counter++;
        }

        BuildTexCoords(vertexArray);
    }

    public void SetBuffers(Vector3[] polygonArray, Vector2[] textCoordsArray)
    {
        // The arrays are kept by reference, not copied, and nothing is uploaded until Begin runs.
        this.vertices = polygonArray;
        this.texCoords = textCoordsArray;
        this.Capacity = polygonArray.Length;
    }

    // The other names callers use: the quad as built, with a transform, and scaled and placed.
    public void Draw() => PopTransform();

    public void Draw(Matrix4 transform) => DrawWithTransform(transform);

    /// <summary>Picking draw of the shared sprite quad (GumballTool's plane handles).</summary>
    public static void DrawPickSprite(Vector3 position, float scaleX, float scaleY, Vector3 normal, uint layer) => DrawSpriteLayer(position, scaleX, scaleY, normal, layer);

    /// <summary>Coloured draw of the shared sprite quad.</summary>
    public static void DrawColoredSprite(Vector3 position, float scaleX, float scaleY, Vector3 normal, Vector4 color) => DrawSpriteWithColor(position, scaleX, scaleY, normal, color);

    public void DrawTexturedQuad(float scaleX, float scaleY, float x, float y, float z) => DrawAt(scaleX, scaleY, x, y, z);

    /// <summary>The on-view panels' quads (LayoutElement.DrawRect), textured or coloured.</summary>
    public void DrawQuad(float scaleX, float scaleY, float x, float y, float z) => DrawAt(scaleX, scaleY, x, y, z);

    /// <summary>
    /// The coloured overload of DrawQuad goes through DrawAtWithColor.
    /// </summary>
    public void DrawQuad(float scaleX, float scaleY, float x, float y, float z, Vector4 color) => DrawAtWithColor(scaleX, scaleY, x, y, z, color);

    /// <summary>The view's quad (AppHost.ajpy().pdd.SelectionBox) drawn under a transform or at a place, as its callers name it.</summary>
    public void acyu(Matrix4 transform) => DrawWithTransform(transform);

    public void acyu(float scaleX, float scaleY, float x, float y, float z) => DrawAt(scaleX, scaleY, x, y, z);
}
