/*
 * Collects points with one colour each in two parallel arrays and sends them to the draw sink so
 * they can be drawn as points. Add writes each vertex, and its colour converted by
 * BitmapHelpers.ToNormalizedRgb, into the slot given by Capacity, which acts as the count of
 * filled slots. EnsureCapacity grows both arrays together when an add would run past their end.
 * Begin creates the vertex array and two buffers, with vertices on attribute 0 and colours on
 * attribute 1. Refresh uploads both whole arrays again. Draw returns early when UpdateIfNeeded
 * reports false; otherwise it draws the first Capacity points.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

internal sealed class ColorVertexBuffer : MeshBase
{
    /// <summary>
    /// Length of both arrays since they were last grown; the number of filled slots is kept in
    /// Capacity instead.
    /// </summary>
    private int _capacity;
    private Vector3[] _vertexData;
    private Vector3[] _colorData;
    /// <summary>
    /// Id range reserved from AppSettings, one id per array entry; a new range is reserved each
    /// time the arrays grow.
    /// </summary>
    private uint _reservedId;

    public ColorVertexBuffer(int capacity, string name) : base(name)
    {
        _capacity = capacity;
        _vertexData = new Vector3[capacity];
        _colorData = new Vector3[capacity];
        _reservedId = AppSettings.ReserveNextId(capacity);
    }

    /// <summary>
    /// Sets the count back to zero and zeroes both arrays but keeps their length, so later adds
    /// reuse the same storage.
    /// </summary>
    public void Reset()
    {
        Capacity = 0;
        for (int i = 0; i < _vertexData.Length; i++)
        {
            _vertexData[i] = Vector3.Zero2;
            _colorData[i] = Vector3.Zero2;
        }
    }

    public void Add(Vector3 vertex, SKColor color)
    {
        EnsureCapacity(1);
        _vertexData[Capacity] = vertex;
        _colorData[Capacity] = BitmapHelpers.ToNormalizedRgb(color);
        Capacity++;
        Finish();
    }

    /// <summary>
    /// colors must have at least as many entries as vertices; any extra colours are ignored.
    /// </summary>
    public void Add(List<Vector3> vertices, List<SKColor> colors)
    {
        EnsureCapacity(vertices.Count);
        int index = 0;
        foreach (Vector3 vertex in vertices)
        {
            _vertexData[Capacity] = vertex;
            _colorData[Capacity] = BitmapHelpers.ToNormalizedRgb(colors[index]);
            Capacity++;
            index++;
        }
        Finish();
    }

    private void EnsureCapacity(int additional)
    {
        // Growth adds 90 spare slots: with 100 slots filled and 5 more requested, required is 105,
        // so both arrays become 195 long.
        int required = additional + Capacity;
        if (required <= _vertexData.Length)
        {
            return;
        }
        required += 90;
        _capacity = required;
        int count = Capacity;
        Vector3[] newVertexData = new Vector3[_capacity];
        _reservedId = AppSettings.ReserveNextId(_capacity);
        // Copies each old array whole into the front of its new array, so filled slots keep their
        // indices.
        Array.Copy(_vertexData, newVertexData, _vertexData.Length);
        _vertexData = newVertexData;
        Vector3[] newColorData = new Vector3[_capacity];
        Array.Copy(_colorData, newColorData, _colorData.Length);
        _colorData = newColorData;
        // Puts back the filled-slot count that was read before the arrays were replaced.
        Capacity = count;
    }

    public override void Begin()
    {
        AppHost.GetDrawSink().QueryCount(1, out VaoId);
        AppHost.GetDrawSink().BindVertexArray(VaoId);

        VertexBufferId = AppHost.GetDrawSink().GetErrorCode();
        ColorBufferId = AppHost.GetDrawSink().GetErrorCode();
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, VertexBufferId);
        // Buffer sizes come from the array length, not the count, so unfilled zeroed slots are
        // uploaded too.
        AppHost.GetDrawSink().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(_vertexData.Length * Vector3.SizeInBytes), _vertexData, BufferUsage.StreamDraw);
        // Attribute 0 reads three floats per vertex, with a stride of Vector3.SizeInBytes.
        AppHost.GetDrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetDrawSink().DrawElements(0);

        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, ColorBufferId);
        AppHost.GetDrawSink().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(_colorData.Length * Vector3.SizeInBytes), _colorData, BufferUsage.StaticDraw);
        AppHost.GetDrawSink().SetUniformArray(1, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetDrawSink().DrawElements(1);

        // Unbinds the vertex array and then the array buffer, so later calls cannot change this
        // mesh's bindings.
        AppHost.GetDrawSink().BindVertexArray(0);
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void Refresh()
    {
        // Relies on Begin having set VertexBufferId and ColorBufferId first.
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, VertexBufferId);
        AppHost.GetDrawSink().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(_vertexData.Length * Vector3.SizeInBytes), _vertexData, BufferUsage.StreamDraw);

        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, ColorBufferId);
        AppHost.GetDrawSink().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(_colorData.Length * Vector3.SizeInBytes), _colorData, BufferUsage.StaticDraw);

        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    public void Draw(Matrix4 matrix, Vector4 color, float lineWidth)
    {
        if (!UpdateIfNeeded())
        {
            return;
        }

        AntiAliasingPanel panel = Graphics2.GetAntiAliasing();
        // Sets the line width on the anti-aliasing panel with the given matrix;
        // RefreshAntiAliasing runs once the points are drawn.
        panel.SetLineWidth(matrix, lineWidth);
        AppHost.GetDrawSink().BindVertexArray(VaoId);
        // Draws only the filled slots, 0 up to Capacity, even though the buffers are longer.
        AppHost.GetDrawSink().DrawArrays(DrawCall.Points, 0, Capacity);
        AppHost.GetDrawSink().BindVertexArray(0);
        Graphics2.GetAntiAliasing().RefreshAntiAliasing();
    }
}
