using System.Runtime.InteropServices;

/// <summary>
/// A GL line buffer: contour loops (cups, islands, cross-sections), slice curves, crease edges and axis lines,
/// drawn as GL_LINES. Render/Draw draw with the shader the caller has applied; RenderWithTransform applies the
/// plain colour shader first. Suspend deletes the GL objects.
/// </summary>
public sealed class ContourRenderer
{
    private static ContourRenderer lineRenderer;

    private readonly string name;
    private Vector3[] vertices = new Vector3[0];
    private int vertexArray = -1;
    private int vertexBuffer = -1;
    private int uploadedCount;
    private bool dirty = true;

    public ContourRenderer(string name)
    {
        this.name = name;
    }

    public string GetName()
    {
        return name;
    }

    /// <summary>True while the GL buffer exists.</summary>
    public bool HasHandle()
    {
        return vertexBuffer != -1;
    }

    /// <summary>True when the GL buffer holds the current lines.</summary>
    public bool IsUploaded()
    {
        return vertexBuffer != -1 && !dirty;
    }

    /// <summary>Number of line segments.</summary>
    public int TriangleCount()
    {
        return vertices.Length / 2;
    }

    /// <summary>Line segments as vertex pairs: 0-1, 2-3 ...</summary>
    public void SetVertices(Vector3[] lines)
    {
        vertices = lines ?? new Vector3[0];
        dirty = true;
    }

    /// <summary>Slice curves: every curve of every layer, at the layer's height, as a closed loop.</summary>
    public void SetVertices(SortedDictionary<float, List<Vector2[]>> layers, int vertexCount)
    {
        List<Vector3> lines = new List<Vector3>(Math.Max(0, vertexCount) * 2);
        if (layers != null)
        {
            foreach (KeyValuePair<float, List<Vector2[]>> layer in layers)
            {
                foreach (Vector2[] curve in layer.Value)
                {
                    List<Vector3> loop = new List<Vector3>(curve.Length);
                    foreach (Vector2 point in curve)
                    {
                        loop.Add(new Vector3((float)point.X, (float)point.Y, layer.Key));
                    }
                    AddLoop(lines, loop);
                }
            }
        }
        SetVertices(lines.ToArray());
    }

    /// <summary>Contours (closed loops of points), e.g. the outlines of cups and islands.</summary>
    public void Upload(List<List<Vector3>> contours)
    {
        List<Vector3> lines = new List<Vector3>();
        if (contours != null)
        {
            foreach (List<Vector3> contour in contours)
            {
                AddLoop(lines, contour);
            }
        }
        SetVertices(lines.ToArray());
        UploadBuffer(AppStartup.GetThemeManager());
    }

    /// <summary>Marks the lines for upload at the next draw.</summary>
    public void Finish()
    {
        dirty = true;
    }

    /// <summary>Draws the lines with the shader the caller applied.</summary>
    public void Render()
    {
        GlApi gl = AppStartup.GetThemeManager();
        if (dirty || vertexBuffer == -1)
        {
            UploadBuffer(gl);
        }
        if (uploadedCount == 0)
        {
            return;
        }
        gl.BindVertexArray(vertexArray);
        gl.DrawArrays(DrawMode.Lines, 0, uploadedCount);
        gl.BindVertexArray(0);
    }

    public void Draw()
    {
        Render();
    }

    /// <summary>Draws the lines in one colour (RGBA 0..1) with the given transform.</summary>
    public void RenderWithTransform(Matrix42 transform, Vector4 color)
    {
        ServiceRegistry.GetMaterials().ApplyParameters(transform, color, true, false);
        Render();
        ServiceRegistry.GetMaterials().ResetState();
    }

    /// <summary>Deletes the GL objects; the lines are kept and uploaded again at the next draw.</summary>
    public void Suspend()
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

    /// <summary>Draws one line from a to b in the given colour (RGBA 0..1), in world coordinates.</summary>
    public static void DrawLine(Vector3 from, Vector3 to, Vector4 color)
    {
        if (lineRenderer == null)
        {
            lineRenderer = new ContourRenderer("line");
        }
        lineRenderer.SetVertices(new Vector3[] { from, to });
        lineRenderer.RenderWithTransform(Matrix42.Identity, color);
    }

    private static void AddLoop(List<Vector3> lines, List<Vector3> loop)
    {
        if (loop == null || loop.Count < 2)
        {
            return;
        }
        for (int i = 0; i < loop.Count; i++)
        {
            lines.Add(loop[i]);
            lines.Add(loop[(i + 1) % loop.Count]);
        }
    }

    private void UploadBuffer(GlApi gl)
    {
        int stride = Marshal.SizeOf(typeof(Vector3));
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
        gl.BufferData(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * stride), vertices, BufferUsage.StaticDraw);
        gl.SetVertexAttribPointer(0, 3, VertexAttribType.Float, false, stride, 0);
        gl.EnableVertexAttribArray(0);
        gl.BindVertexArray(0);
        gl.BindBuffer(BufferTarget.ArrayBuffer, 0);
        uploadedCount = vertices.Length;
        dirty = false;
    }
}
