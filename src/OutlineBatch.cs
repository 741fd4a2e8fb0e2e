/*
 * Collects line segments as vertex pairs in two parallel CPU arrays, positions and colors, and
 * draws them as GL lines. Capacity counts the vertices in use, and TargetIndex is the allocated
 * vertex count. Each Add method reserves room through EnsureCapacity, writes two vertices per
 * segment and calls Finish. Begin creates the vertex array and two buffers and uploads both
 * arrays; Refresh re-uploads them. Draw renders the first Capacity vertices once UpdateIfNeeded
 * succeeds.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

internal sealed class OutlineBatch : MeshBase
{
    private Vector3[] positions;

    private Vector3[] colors;

    /// <summary>
    /// lineWidth is used as an initial segment count: 10 allocates 20 vertex slots in each array.
    /// </summary>
    public OutlineBatch(int lineWidth, string name)
        : base(name)
    {
        this.TargetIndex = lineWidth * 2;
        this.positions = new Vector3[this.TargetIndex];
        this.colors = new Vector3[this.TargetIndex];
    }

    /// <summary>
    /// Zeroes every slot but keeps the array sizes, so later adds reuse the storage. Finish is not
    /// called here.
    /// </summary>
    public void Reset()
    {
        this.Capacity = 0;
        for (int i = 0; i < this.positions.Length; i++)
        {
            this.positions[i] = Vector3.Zero2;
            this.colors[i] = Vector3.Zero2;
        }
    }

    /// <summary>
    /// A segment takes two vertices that share the edge's color.
    /// </summary>
    public void AddSegment(ArrowLine e)
    {
        this.EnsureCapacity(1);
        this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(e.LineColor);
        this.positions[this.Capacity] = e.Start;
        this.Capacity++;
        this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(e.LineColor);
        this.positions[this.Capacity] = e.EndPoint;
        this.Capacity++;
        this.Finish();
    }

    /// <summary>
    /// Same as AddSegment, except that both vertices are always blue.
    /// </summary>
    public void AddSegmentPoints(Vector3 v0, Vector3 v1)
    {
        this.EnsureCapacity(1);
        this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(SKColors.Blue);
        this.positions[this.Capacity] = v0;
        this.Capacity++;
        this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(SKColors.Blue);
        this.positions[this.Capacity] = v1;
        this.Capacity++;
        this.Finish();
    }

    /// <summary>
    /// Every edge gets its own two vertices, so endpoints shared by neighbouring edges are stored
    /// twice rather than as a strip.
    /// </summary>
    public void AddPolyline(List<ArrowLine> edges)
    {
        this.EnsureCapacity(edges.Count);
        foreach (ArrowLine e in edges)
        {
            this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(e.LineColor);
            this.positions[this.Capacity] = e.Start;
            this.Capacity++;
            this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(e.LineColor);
            this.positions[this.Capacity] = e.EndPoint;
            this.Capacity++;
        }
        this.Finish();
    }

    /// <summary>
    /// Closes the ring through the modulo. For example, 3 points give segments 0-1, 1-2 and 2-0,
    /// which is 6 vertices, all at height z. An empty array skips the loop, so the modulo by zero
    /// never runs.
    /// </summary>
    public void AddOutline(Vector2[] p, float z, SKColor color)
    {
        this.EnsureCapacity(p.Length);
        for (int i = 0; i < p.Length; i++)
        {
            int iNext = (i + 1) % p.Length;
            this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(color);
            this.positions[this.Capacity].X = p[i].X;
            this.positions[this.Capacity].Y = p[i].Y;
            this.positions[this.Capacity].Height = z;
            this.Capacity++;
            this.colors[this.Capacity] = BitmapHelpers.ToNormalizedRgb(color);
            this.positions[this.Capacity].X = p[iNext].X;
            this.positions[this.Capacity].Y = p[iNext].Y;
            this.positions[this.Capacity].Height = z;
            this.Capacity++;
        }
        this.Finish();
    }

    /// <summary>
    /// Grows to exactly the required vertex count, with no headroom. For example, with 20 slots,
    /// Capacity 18 and 3 segments to add, 3*2+18=24 exceeds 20, so both arrays become 24 long and
    /// the old contents are copied into them.
    /// </summary>
    private void EnsureCapacity(int toAdd)
    {
        int requiredSize = toAdd * 2 + this.Capacity;
        if (requiredSize <= this.positions.Length)
        {
            return;
        }
        this.TargetIndex = requiredSize;
        int currentCount = this.Capacity;
        Vector3[] newTemp = new Vector3[this.TargetIndex];
        Array.Copy(this.positions, newTemp, this.positions.Length);
        this.positions = newTemp;
        Vector3[] newColors = new Vector3[this.TargetIndex];
        Array.Copy(this.colors, newColors, this.colors.Length);
        this.colors = newColors;
        this.Capacity = currentCount;
        this.Finish();
    }

    /// <summary>
    /// Attribute 0 is fed from vbo1 (positions) and attribute 1 from vbo2 (colors), each as 3
    /// floats with a stride of Vector3.SizeInBytes. Whole arrays are uploaded, including unused
    /// zeroed slots. AppliedIndex records the size that was uploaded.
    /// </summary>
    public override void Begin()
    {
        AppHost.GetGlDrawSink().QueryCount(1, out this.vao);
        AppHost.GetGlDrawSink().BindVertexArrayObject(this.vao);
        this.vbo1 = AppHost.GetGlDrawSink().GetErrorCode();
        this.vbo2 = AppHost.GetGlDrawSink().GetErrorCode();
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, this.vbo1);
        AppHost.GetGlDrawSink().SetBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(this.positions.Length * Vector3.SizeInBytes), this.positions, BufferUsage.StreamDraw);
        AppHost.GetGlDrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetGlDrawSink().DrawElements(0);
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, this.vbo2);
        AppHost.GetGlDrawSink().SetBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(this.colors.Length * Vector3.SizeInBytes), this.colors, BufferUsage.StaticDraw);
        AppHost.GetGlDrawSink().SetUniformArray(1, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetGlDrawSink().DrawElements(1);
        AppHost.GetGlDrawSink().BindVertexArrayObject(0);
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
        this.AppliedIndex = this.TargetIndex;
    }

    protected override void Refresh()
    {
        // Re-uploads both full arrays into the existing buffers without recreating the vertex
        // array.
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, this.vbo1);
        AppHost.GetGlDrawSink().SetBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(this.positions.Length * Vector3.SizeInBytes), this.positions, BufferUsage.StaticDraw);
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, this.vbo2);
        AppHost.GetGlDrawSink().SetBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(this.colors.Length * Vector3.SizeInBytes), this.colors, BufferUsage.StaticDraw);
        AppHost.GetGlDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    public void Draw(Matrix4 mxp, Vector4 modelDataOffset, float sizeMultiplier)
    {
        // Nothing is drawn when UpdateIfNeeded reports false.
        if (!this.UpdateIfNeeded())
        {
            return;
        }
        Graphics2.GetOutlineShader().Apply(mxp, sizeMultiplier);
        AppHost.GetGlDrawSink().BindVertexArrayObject(this.vao);
        // Capacity vertices drawn as Lines give Capacity/2 segments.
        AppHost.GetGlDrawSink().DrawArrays(DrawCall.Lines, 0, this.Capacity);
        AppHost.GetGlDrawSink().BindVertexArrayObject(0);
        Graphics2.GetOutlineShader().OnEnter();
    }
}
