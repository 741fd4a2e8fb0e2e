using System.Collections.Generic;

/// <summary>
/// Debug points shown in the 3D view: keeps the last <c>capacity</c> points added and draws them
/// as dots.
/// </summary>
public sealed class ModelBuffer
{
    private readonly int capacity;
    private readonly string name;
    private readonly Queue<Vector3> points = new Queue<Vector3>();
    private readonly object sync = new object();

    public ModelBuffer(int capacity, string name)
    {
        this.capacity = capacity < 1 ? 1 : capacity;
        this.name = name;
    }

    public string GetName() => name;

    public int Count
    {
        get
        {
            lock (sync)
                return points.Count;
        }
    }

    /// <summary>
    /// Adds a point; the oldest point is dropped when the buffer is full.
    /// </summary>
    public void Add(Vector3 point)
    {
        lock (sync)
        {
            points.Enqueue(point);
            while (points.Count > capacity)
                points.Dequeue();
        }
    }

    public void Clear()
    {
        lock (sync)
            points.Clear();
    }

    /// <summary>
    /// Draws every point, moved by the transform, as a dot of the given colour and size (with the
    /// view's shared point renderer).
    /// </summary>
    public void Draw(Matrix4 transform, Vector4 color, float size)
    {
        Vector3[] snapshot;
        lock (sync)
            snapshot = points.ToArray();
        foreach (Vector3 point in snapshot)
            MeshBufferRenderer.ApplyBuffer(Vector3.Rotate(point, transform), color, size);
    }
}
