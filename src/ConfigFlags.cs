using System.Runtime.InteropServices;

/// <summary>
/// A mesh primitive drawn with GL (cube, sphere, prism ...): a subclass fills Vertices and Normals (three per
/// triangle, unshared) in BuildGeometry/BuildMesh; the first draw uploads them into a vertex array (position in
/// attribute 0, normal in attribute 1). The welded copy (TemplateVertices/TemplateTriangles) is what parts copy
/// into their own meshes. ApplyUniforms sets the shader a subclass draws with: each subclass overrides one of
/// DrawBatch, RenderWithTransform or Draw, which are the same step under the names the subclasses use.
/// The static flags are drawing switches the renderers share.
/// </summary>
internal abstract class ConfigFlags
{
    /// <summary>Set while linked copies are drawn.</summary>
    public static bool DrawingLinkedCopy;

    /// <summary>Extra print-parameter switch read by PrintParametersPage.</summary>
    public static bool amji;

    /// <summary>Draws every primitive highlighted.</summary>
    public static bool ForceHighlight;

    private Vector33[] templateVertices;
    private Triangle2[] templateTriangles;

    /// <summary>Triangle corners, three per triangle.</summary>
    public Vector33[] Vertices = new Vector33[0];

    /// <summary>One normal per corner.</summary>
    public Vector33[] Normals = new Vector33[0];

    /// <summary>The GL vertex array, -1 before the upload.</summary>
    public int VertexArray = -1;

    /// <summary>True until the vertices are uploaded.</summary>
    public bool NeedsBegin = true;

    public ConfigFlags(string name)
    {
        Name = name;
        VertexBuffer = new GlBuffer();
        ColorBuffer = new GlBuffer();
    }

    public string Name { get; }

    /// <summary>Positions (attribute 0).</summary>
    public GlBuffer VertexBuffer { get; }

    /// <summary>Normals (attribute 1), the per-corner vec3 the primitive shaders shade with.</summary>
    public GlBuffer ColorBuffer { get; }

    public Vector33[] TriangleCorners { get => Vertices; set => Vertices = value; }

    public Vector33[] CornerNormals { get => Normals; set => Normals = value; }

    public int VertexArrayId { get => VertexArray; set => VertexArray = value; }

    public bool PendingUpload { get => NeedsBegin; set => NeedsBegin = value; }

    public bool NeedsUpload { get => NeedsBegin; set => NeedsBegin = value; }

    /// <summary>The corners welded into shared vertices (built on first use).</summary>
    public Vector33[] TemplateVertices
    {
        get
        {
            EnsureTemplate();
            return templateVertices;
        }
    }

    /// <summary>The triangles over TemplateVertices.</summary>
    public Triangle2[] TemplateTriangles
    {
        get
        {
            EnsureTemplate();
            return templateTriangles;
        }
    }

    public Vector33[] MeshVertices => TemplateVertices;

    public Triangle2[] MeshTriangles => TemplateTriangles;

    public virtual void BuildGeometry()
    {
    }

    public virtual void BuildMesh()
    {
    }

    public int GetVertexCount() => Vertices.Length;

    public int VertexCount() => Vertices.Length;

    public int CornerCount() => Vertices.Length;

    public int TriangleCount() => Vertices.Length / 3;

    public int GetTriangleCount() => TriangleCount();

    public int GetIndexCount() => TriangleCount();

    public int GetRenderCount() => TriangleCount();

    /// <summary>Pick ids a drawn copy takes: one per triangle.</summary>
    public int GetPickIdCount() => TriangleCount();

    /// <summary>Uploads Vertices and Normals into the vertex array (creating it on first use).</summary>
    public void UploadBuffers()
    {
        GlApi gl = AppStartup.GetThemeManager();
        // With no GL (the console) the vertices stay for the first draw to upload.
        if (gl == null)
            return;
        int stride = Marshal.SizeOf(typeof(Vector33));
        if (VertexArray == -1)
        {
            gl.GenVertexArrays(1, out VertexArray);
        }
        VertexBuffer.Create(gl);
        ColorBuffer.Create(gl);
        gl.BindVertexArray(VertexArray);
        VertexBuffer.Bind();
        gl.BufferData(BufferTarget.ArrayBuffer, new IntPtr(Vertices.Length * stride), Vertices, BufferUsage.StaticDraw);
        gl.SetVertexAttribPointer(0, 3, VertexAttribType.Float, false, stride, 0);
        gl.EnableVertexAttribArray(0);
        ColorBuffer.Bind();
        gl.BufferData(BufferTarget.ArrayBuffer, new IntPtr(Normals.Length * stride), Normals, BufferUsage.StaticDraw);
        gl.SetVertexAttribPointer(1, 3, VertexAttribType.Float, true, stride, 0);
        gl.EnableVertexAttribArray(1);
        gl.BindVertexArray(0);
        gl.BindBuffer(BufferTarget.ArrayBuffer, 0);
        NeedsBegin = false;
    }

    public void CreateBuffers() => UploadBuffers();

    public void Begin() => UploadBuffers();

    /// <summary>Deletes the GL objects; the next draw uploads again.</summary>
    public void End()
    {
        GlApi gl = AppStartup.GetThemeManager();
        VertexBuffer.Delete(gl);
        ColorBuffer.Delete(gl);
        if (VertexArray != -1)
        {
            gl.DeleteVertexArray(VertexArray);
            VertexArray = -1;
        }
        NeedsBegin = true;
    }

    /// <summary>Sets the primitive's shader for a draw with this transform, colour (RGBA 0..1) and pick mask.</summary>
    public void ApplyUniforms(Matrix42 transform, Vector4 color, uint pickMask)
    {
        DrawBatch(transform, color, pickMask);
    }

    public virtual void DrawBatch(Matrix42 transform, Vector4 color, uint pickMask)
    {
        RenderWithTransform(transform, color, pickMask);
    }

    public virtual void RenderWithTransform(Matrix42 transform, Vector4 color, uint pickMask)
    {
        Draw(transform, color, pickMask);
    }

    /// <summary>Default: the plain colour shader with the transform.</summary>
    public virtual void Draw(Matrix42 transform, Vector4 color, uint pickMask)
    {
        ServiceRegistry.GetMaterials().ApplyParameters(transform, color, true, false);
    }

    /// <summary>Draws the uploaded triangles with the shader set by ApplyUniforms.</summary>
    public void DrawArrays()
    {
        if (NeedsBegin)
        {
            Begin();
        }
        GlApi gl = AppStartup.GetThemeManager();
        gl.BindVertexArray(VertexArray);
        gl.DrawArrays(DrawMode.Triangles, 0, GetVertexCount());
        gl.BindVertexArray(0);
    }

    private void EnsureTemplate()
    {
        if (templateVertices != null && templateTriangles != null && templateTriangles.Length == Vertices.Length / 3)
        {
            return;
        }
        List<Vector33> shared = new List<Vector33>();
        Dictionary<(float, float, float), int> index = new Dictionary<(float, float, float), int>();
        int[] corner = new int[Vertices.Length];
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vector33 v = Vertices[i];
            var key = (v.X, v.Y, v.Z);
            if (!index.TryGetValue(key, out int at))
            {
                at = shared.Count;
                index.Add(key, at);
                shared.Add(v);
            }
            corner[i] = at;
        }
        Triangle2[] triangles = new Triangle2[Vertices.Length / 3];
        for (int t = 0; t < triangles.Length; t++)
        {
            Vector33 n = Normals.Length > t * 3 ? Normals[t * 3] : Vector33.Cross(Vertices[t * 3 + 1] - Vertices[t * 3], Vertices[t * 3 + 2] - Vertices[t * 3]).Normalized();
            triangles[t] = new Triangle2(corner[t * 3], corner[t * 3 + 1], corner[t * 3 + 2], new Vector3(n.X, n.Y, n.Z));
        }
        templateVertices = shared.ToArray();
        templateTriangles = triangles;
    }

    /// <summary>A GL array buffer of the primitive.</summary>
    internal sealed class GlBuffer
    {
        public int Id { get; private set; } = -1;

        public void Create(GlApi gl)
        {
            if (Id == -1)
            {
                Id = gl.GenBuffer();
            }
        }

        /// <summary>Binds the buffer as the array buffer.</summary>
        public void Bind()
        {
            AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, Id);
        }

        public void Delete(GlApi gl)
        {
            if (Id != -1)
            {
                gl.DeleteBuffer(Id);
                Id = -1;
            }
        }
    }
}
