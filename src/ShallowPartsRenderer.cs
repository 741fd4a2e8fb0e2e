/*
 * Builds per-vertex position and color arrays for quads and hands them to the draw sink for
 * triangle drawing. The Set methods emit six vertices per item, two triangles, and pass them to
 * SetBuffers, which stores both arrays and sets Capacity. Begin must run after SetBuffers, since
 * it reads both arrays, and puts positions in slot 0 and colors in slot 1 of the vertex array that
 * Draw binds.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ShallowPartsRenderer : MeshBase
{
    public ShallowPartsRenderer(string name) : base(name)
    {
    }

    /// <summary>
    /// Both stay null until SetBuffers assigns them.
    /// </summary>
    private Vector3[]? positions;

    private Vector3[]? colors;

    public override void Begin()
    {
        AppHost.GetDrawSink().QueryCount(1, out VertexArray);
        AppHost.GetDrawSink().BindVertexArray(VertexArray);

        vbo1 = AppHost.GetDrawSink().GetErrorCode();
        vbo2 = AppHost.GetDrawSink().GetErrorCode();

        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo1);
        AppHost.GetDrawSink().BufferData(BufferTarget.ArrayBuffer, new IntPtr(positions!.Length * Vector3.SizeInBytes), positions, BufferUsage.StaticDraw);
        // Slot 0 reads three floats per vertex with a stride of one Vector3.
        AppHost.GetDrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetDrawSink().DrawElements(0);

        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, vbo2);
        AppHost.GetDrawSink().BufferData(BufferTarget.ArrayBuffer, new IntPtr(colors!.Length * Vector3.SizeInBytes), colors, BufferUsage.StaticDraw);
        AppHost.GetDrawSink().SetUniformArray(1, 3, ArrayUniform.Float, true, Vector3.SizeInBytes, 0);
        AppHost.GetDrawSink().DrawElements(1);

        // Binds 0 afterwards so later sink calls do not change this vertex array or buffer.
        AppHost.GetDrawSink().BindVertexArray(0);
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void Refresh()
    {
    }

    public void Draw(Matrix4 transform)
    {
        // Nothing is drawn when UpdateIfNeeded returns false, and Finish runs only after a
        // SubmitForm.
        if (UpdateIfNeeded())
        {
            Graphics2.Current().SubmitForm(transform);
            AppHost.GetDrawSink().BindVertexArray(VertexArray);
            // Draws Capacity vertices, so two parts set through SetTriangles give twelve vertices,
            // four triangles.
            AppHost.GetDrawSink().DrawArrays(DrawCall.Triangles, 0, Capacity);
            AppHost.GetDrawSink().BindVertexArray(0);
            Graphics2.Current().Finish();
        }
    }

    public void SetTriangles(List<ShallowPart> parts, Vector3 color)
    {
        int index = 0;
        Vector3[] array = new Vector3[parts.Count * 6];
        Vector3[] array2 = new Vector3[parts.Count * 6];
        index = 0;
        foreach (ShallowPart item in parts)
        {
            // Quad P1 to P4 becomes triangles P1-P2-P4 and P2-P3-P4 sharing edge P2-P4; item 1
            // fills slots 6 to 11.
            array[index * 6] = item.P1;
            array[index * 6 + 1] = item.P2;
            array[index * 6 + 2] = item.P4;
            array[index * 6 + 3] = item.P2;
            array[index * 6 + 4] = item.P3;
            array[index * 6 + 5] = item.P4;
            index++;
        }

        // Every vertex gets the same color.
        for (int i = 0; i < array2.Length; i++)
        {
            array2[i] = color;
        }

        SetBuffers(array, array2);
    }

    public void SetColoredTriangles(List<Placement> placements, List<Color4> cornerColors, float z)
    {
        Placement placement = default(Placement);
        int index = 0;
        Vector3[] array = new Vector3[placements.Count * 6];
        Vector3[] array2 = new Vector3[placements.Count * 6];
        index = 0;
        foreach (Placement item in placements)
        {
            placement = item;
            // Triangles (Min.X,Min.Y)-(Max.X,Min.Y)-(Max.X,Max.Y) and
            // (Min.X,Min.Y)-(Max.X,Max.Y)-(Min.X,Max.Y) cover the rectangle in the plane at z.
            array[index * 6] = new Vector3(placement.Min.X, placement.Min.Y, z);
            array[index * 6 + 1] = new Vector3(placement.Max.X, placement.Min.Y, z);
            array[index * 6 + 2] = new Vector3(placement.Max.X, placement.Max.Y, z);
            array[index * 6 + 3] = new Vector3(placement.Min.X, placement.Min.Y, z);
            array[index * 6 + 4] = new Vector3(placement.Max.X, placement.Max.Y, z);
            array[index * 6 + 5] = new Vector3(placement.Min.X, placement.Max.Y, z);
            index++;
        }

        // Only colors 0 to 5 are set, from cornerColors 0,1,2,0,2,3 to match the first rectangle's
        // corner order; this needs at least one placement and four corner colors.
        Color4 cornerColor = cornerColors[0];
        array2[0] = cornerColor.ToVector3();
        cornerColor = cornerColors[1];
        array2[1] = cornerColor.ToVector3();
        cornerColor = cornerColors[2];
        array2[2] = cornerColor.ToVector3();
        cornerColor = cornerColors[0];
        array2[3] = cornerColor.ToVector3();
        cornerColor = cornerColors[2];
        array2[4] = cornerColor.ToVector3();
        cornerColor = cornerColors[3];
        array2[5] = cornerColor.ToVector3();
        SetBuffers(array, array2);
    }

    public void SetBuffers(Vector3[] vertices, Vector3[] vertexColors)
    {
        positions = vertices;
        colors = vertexColors;
        // Capacity is the vertex count Draw passes to DrawArrays.
        Capacity = vertices.Length;
    }
}
