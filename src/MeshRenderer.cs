/*
 * Keeps a triangle mesh of positions and per-vertex normals and draws it through the theme
 * manager's vertex-array calls. The BuildBuffers overloads only fill the two arrays and set
 * StepCount: quads and boxes become two triangles each, six vertices apiece. Begin uploads the
 * arrays into two array buffers tied to attributes 0 and 1 of one vertex array, so BuildBuffers
 * must run before Begin, which reads both arrays' lengths. Draw applies the given transform to the
 * rendering settings and draws StepCount vertices as triangles, but only when TryRefresh returns
 * true.
 */
using System;
using System.Collections.Generic;

#nullable enable

// ========================================================================================
internal sealed class MeshRenderer : ProcessTaskBase
{
    // One pick id per triangle: 3 vertices each.
    public MeshRenderer(string name) : base(name, 3)
    {
    }

    /// <summary>
    /// Positions, three per triangle; set only by the array overload of BuildBuffers, which keeps
    /// the caller's array rather than a copy.
    /// </summary>
    private Vector33[] vertexData;
    private Vector33[] normalData;

    // ========================================================================================
    public override void Begin()
    {
        AppStartup.GetThemeManager().GenVertexArrays(1, out MainHandle);
        AppStartup.GetThemeManager().BindVertexArray(MainHandle);

        // FirstHandle receives the positions and SecondHandle the normals; each is bound before
        // its upload so BufferData fills the right one.
        FirstHandle = AppStartup.GetThemeManager().GenBuffer();
        SecondHandle = AppStartup.GetThemeManager().GenBuffer();

        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);

        // The byte size is the vertex count times one Vector33, e.g. 2 quads give 12 vertices,
        // i.e. 12 × SizeInBytes bytes.
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(vertexData.Length * Vector33.SizeInBytes), vertexData, BufferUsage.StaticDraw);
        // Attribute 0 reads three floats per vertex, tightly packed (stride of one Vector33) from
        // offset 0, without normalisation.
        AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
        AppStartup.GetThemeManager().EnableVertexAttribArray(0);

        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);

        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(normalData.Length * Vector33.SizeInBytes), normalData, BufferUsage.StaticDraw);
        // Attribute 1 has the same layout but its normalised flag is true.
        AppStartup.GetThemeManager().VertexAttribPointer(1, 3, VertexAttribType.Float, true, Vector33.SizeInBytes, 0);
        AppStartup.GetThemeManager().EnableVertexAttribArray(1);

        // Both bindings are reset to 0 so later calls elsewhere do not act on this vertex array or
        // buffer.
        AppStartup.GetThemeManager().BindVertexArray(0);

        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void ConfirmChange()
    {
    }

    public void Draw(Matrix42 transform)
    {
        // When TryRefresh reports false nothing is drawn and the rendering settings are left
        // untouched.
        if (!TryRefresh())
        {
            return;
        }

        ToolSettingsPage pos = ServiceRegistry.GetRendering();
        pos.ApplyTo(transform);

        AppStartup.GetThemeManager().BindVertexArray(MainHandle);
        // StepCount counts vertices, so StepCount / 3 triangles are drawn, e.g. 18 vertices for 3
        // quads.
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, StepCount);
        AppStartup.GetThemeManager().BindVertexArray(0);

        ServiceRegistry.GetRendering().OnLoad();
    }

    /// <summary>
    /// Splits each quad into triangles (Start, Second, End) and (Second, Third, End), sharing the
    /// Second–End edge, and gives every vertex the same normal; 3 quads yield 18 vertices.
    /// </summary>
    public void BuildBuffers(List<PointQuad> quads, Vector33 normal)
    {
        Vector33[] lines = new Vector33[quads.Count * 6];
        for (int i = 0; i < quads.Count; i++)
        {
            PointQuad l = quads[i];

            lines[i * 6] = l.StartPoint;
            lines[i * 6 + 1] = l.SecondPoint;
            lines[i * 6 + 2] = l.EndPoint;

            lines[i * 6 + 3] = l.SecondPoint;
            lines[i * 6 + 4] = l.ThirdPoint;
            lines[i * 6 + 5] = l.EndPoint;
        }

        Vector33[] normals = new Vector33[quads.Count * 6];
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = normal;
        }


        BuildBuffers(lines, normals);
    }

    /// <summary>
    /// Turns each box into a flat rectangle at depth z made of triangles
    /// (MinX,MinY)-(MaxX,MinY)-(MaxX,MaxY) and (MinX,MinY)-(MaxX,MaxY)-(MinX,MaxY); the box's Z
    /// extent is ignored.
    /// </summary>
    public void BuildBuffers(List<BoundingBox3> boxes, List<Vector4> pal, float z)
    {
        Vector33[] lines = new Vector33[boxes.Count * 6];
        Vector33[] normals = new Vector33[boxes.Count * 6];
        for (int i = 0; i < boxes.Count; i++)
        {
            BoundingBox3 l = boxes[i];

            lines[i * 6] = new Vector33(l.Min.X, l.Min.Y, z);
            lines[i * 6 + 1] = new Vector33(l.Max.X, l.Min.Y, z);
            lines[i * 6 + 2] = new Vector33(l.Max.X, l.Max.Y, z);

            lines[i * 6 + 3] = new Vector33(l.Min.X, l.Min.Y, z);
            lines[i * 6 + 4] = new Vector33(l.Max.X, l.Max.Y, z);
            lines[i * 6 + 5] = new Vector33(l.Min.X, l.Max.Y, z);
        }

        // Only the first six entries are filled, so ToPercentage needs at least four entries and there must
        // be at least one box. Later entries keep their default value.
        normals[0] = pal[0].Xyz();
        normals[1] = pal[1].Xyz();
        normals[2] = pal[2].Xyz();

        // The second triangle repeats pal[0] and pal[2] at the corners it shares with the first,
        // so each rectangle corner gets one colour: Min/Min pal[0], Max/Min pal[1], Max/Max
        // pal[2], Min/Max pal[3].
        normals[3] = pal[0].Xyz();
        normals[4] = pal[2].Xyz();
        normals[5] = pal[3].Xyz();

        BuildBuffers(lines, normals);
    }

    /// <summary>
    /// Only stores the arrays and the vertex count; nothing reaches the GPU until Begin runs.
    /// </summary>
    public void BuildBuffers(Vector33[] lines, Vector33[] normals)
    {
        vertexData = lines;
        normalData = normals;

        StepCount = lines.Length;
    }
    //========================================================================================
}
