using System.Runtime.InteropServices;

/// <summary>
/// Draws a changing set of highlighted triangles (hovered, selected, slice and grid faces) in one colour.
/// Each triangle is lifted along its normal by the offset so it shows over the model surface. The vertex buffer
/// is rebuilt on the next Draw after the set changes; End deletes the GL objects.
/// </summary>
public sealed partial class ThickLineRenderer
{
    private readonly List<Triangle6> triangles;
    private readonly float offset;
    private readonly string name;
    private readonly bool doubleSided;
    private int vertexArray = -1;
    private int vertexBuffer = -1;
    private int vertexCount;
    private bool dirty = true;

    /// <param name="capacity">Initial number of triangles the list holds without growing.</param>
    /// <param name="offset">Distance each triangle is moved along its normal.</param>
    /// <param name="name">Name for diagnostics.</param>
    /// <param name="doubleSided">Draw the back faces as well (face culling off while drawing).</param>
    public ThickLineRenderer(int capacity, float offset, string name, bool doubleSided)
    {
        triangles = new List<Triangle6>(capacity);
        this.offset = offset;
        this.name = name;
        this.doubleSided = doubleSided;
    }

    public string GetName()
    {
        return name;
    }

    public List<Triangle6> GetTriangles()
    {
        return triangles;
    }

    /// <summary>Adds the triangle a, b, c.</summary>
    public void Add(Vector33 a, Vector33 b, Vector33 c)
    {
        Add(new Triangle6(a, b, c, SkiaSharp.SKColors.White, Guid.NewGuid(), 0));
    }

    public void Add(Triangle6 triangle)
    {
        if (triangle == null)
        {
            return;
        }
        triangles.Add(triangle);
        dirty = true;
    }

    /// <summary>Adds the triangles to the set, or replaces the set with them.</summary>
    public void SetTriangles(List<Triangle6> items, bool replace)
    {
        if (replace)
        {
            triangles.Clear();
        }
        if (items != null)
        {
            triangles.AddRange(items.Where(t => t != null));
        }
        dirty = true;
    }

    /// <summary>Removes one triangle.</summary>
    public void SetTriangles(Triangle6 triangle)
    {
        Deselect(triangle);
    }

    public void Deselect(Triangle6 triangle)
    {
        if (triangle != null && triangles.Remove(triangle))
        {
            dirty = true;
        }
    }

    public void Deselect(List<Triangle6> items)
    {
        if (items == null)
        {
            return;
        }
        HashSet<Triangle6> remove = new HashSet<Triangle6>(items.Where(t => t != null));
        if (triangles.RemoveAll(remove.Contains) > 0)
        {
            dirty = true;
        }
    }

    public void Clear()
    {
        triangles.Clear();
        dirty = true;
    }

    /// <summary>Draws the triangles with the given transform and colour (RGBA 0..1).</summary>
    public void Draw(Matrix42 transform, Vector4 color)
    {
        if (triangles.Count == 0)
        {
            return;
        }
        GlApi gl = AppStartup.GetThemeManager();
        if (dirty || vertexArray == -1)
        {
            Upload(gl);
        }
        if (vertexCount == 0)
        {
            return;
        }
        if (doubleSided)
        {
            gl.DisableCap(EnableCap.CullFace);
        }
        ServiceRegistry.GetMaterials().ApplyParameters(transform, color, true, false);
        gl.BindVertexArray(vertexArray);
        gl.DrawArrays(DrawMode.Triangles, 0, vertexCount);
        gl.BindVertexArray(0);
        ServiceRegistry.GetMaterials().ResetState();
        if (doubleSided)
        {
            gl.EnableCap(EnableCap.CullFace);
        }
    }

    /// <summary>Deletes the GL buffers; the next Draw creates them again.</summary>
    public void End()
    {
        GlApi gl = AppStartup.GetThemeManager();
        if (vertexBuffer != -1)
        {
            gl.DeleteBuffer(vertexBuffer);
            vertexBuffer = -1;
        }
        if (vertexArray != -1)
        {
            gl.DeleteVertexArray(vertexArray);
            vertexArray = -1;
        }
        dirty = true;
    }

    private void Upload(GlApi gl)
    {
        List<Vector33> vertices = new List<Vector33>(triangles.Count * 3);
        foreach (Triangle6 triangle in triangles)
        {
            if (!triangle.IsEnabled)
            {
                continue;
            }
            Vector33 lift = triangle.GetNormal() * offset;
            vertices.Add(triangle.VertexA + lift);
            vertices.Add(triangle.VertexB + lift);
            vertices.Add(triangle.VertexC + lift);
        }
        Vector33[] data = vertices.ToArray();
        int stride = Marshal.SizeOf(typeof(Vector33));
        if (vertexArray == -1)
        {
            gl.GenVertexArrays(1, out vertexArray);
        }
        if (vertexBuffer == -1)
        {
            vertexBuffer = gl.GenBuffer();
        }
        gl.BindVertexArray(vertexArray);
        gl.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
        gl.BufferData(BufferTarget.ArrayBuffer, new IntPtr(data.Length * stride), data, BufferUsage.DynamicDraw);
        gl.SetVertexAttribPointer(0, 3, VertexAttribType.Float, false, stride, 0);
        gl.EnableVertexAttribArray(0);
        gl.BindVertexArray(0);
        gl.BindBuffer(BufferTarget.ArrayBuffer, 0);
        vertexCount = data.Length;
        dirty = false;
    }
}
