/*
 * Builds triangle meshes with per-vertex normals, uploads them to GPU buffers and draws them.
 * BuildFromSegments and BuildHelix both produce points, pass them to ComputeNormals and then to
 * SetGeometry. SetGeometry stores the vertices, the normals and StepCount. Begin later uploads
 * them into one vertex array, with position at attribute 0 and normal at attribute 1. Draw,
 * DrawTransformed and ClearPick bind that vertex array and draw StepCount vertices inside a
 * material or collision state that is reset afterward. The static helpers place the scene's shared
 * cylinder mesh between two points.
 */
using System;
using System.Collections.Generic;

internal sealed class CylinderMeshRenderer : ProcessTaskBase
{
    /// <summary>
    /// Distance that SetGeometry pushes each triangle's vertices along its face normal; zero or a
    /// negative value leaves the positions as given.
    /// </summary>
    private float offset;
    /// <summary>
    /// Triangle list with three consecutive entries per triangle; it stays null until SetGeometry
    /// runs, which keeps Begin from uploading anything.
    /// </summary>
    private Vector33[] vertices;
    /// <summary>
    /// One normal per vertex, matching vertices entry for entry once SetGeometry has expanded the
    /// per-face normals.
    /// </summary>
    private Vector33[] normals;

    public CylinderMeshRenderer(float offset, string name)
        : base(name, 3)
    {
        this.offset = offset;
    }

    public override void Begin()
    {
        // Nothing is uploaded until SetGeometry has supplied both arrays, so a build method must
        // run before Begin.
        if (vertices == null || normals == null)
        {
            return;
        }
        GlApi gl = AppStartup.GetThemeManager();
        gl.GenVertexArrays(1, out MainHandle);
        gl.BindVertexArray(MainHandle);
        FirstHandle = gl.GenBuffer();
        SecondHandle = gl.GenBuffer();
        // Positions go in the first buffer and feed attribute 0 as three tightly packed floats per
        // vertex.
        gl.BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
        gl.BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(vertices.Length * Vector33.SizeInBytes), vertices, BufferUsage.StaticDraw);
        gl.VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
        gl.EnableVertexAttribArray(0);
        // Normals go in the second buffer and feed attribute 1 with the same layout.
        gl.BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);
        gl.BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(normals.Length * Vector33.SizeInBytes), normals, BufferUsage.StaticDraw);
        gl.VertexAttribPointer(1, 3, VertexAttribType.Float, true, Vector33.SizeInBytes, 0);
        gl.EnableVertexAttribArray(1);
        gl.BindVertexArray(0);
        gl.BindBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void ConfirmChange()
    {
    }

    public void Draw()
    {
        // StepCount vertices are drawn as a triangle list, and nothing is drawn when TryRefresh
        // reports false.
        if (!TryRefresh())
        {
            return;
        }
        GlApi gl = AppStartup.GetThemeManager();
        gl.BindVertexArray(MainHandle);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, StepCount);
        AppStartup.GetThemeManager().BindVertexArray(0);
    }

    public override void ClearPick()
    {
        // Draws this mesh with the collision service's highlight state applied for State, then
        // resets that service's state.
        ServiceRegistry.GetCollision().ApplyState(State, RenderLayer.Highlight, (IPickable)this);
        Draw();
        ServiceRegistry.GetCollision().ResetState();
    }

    public void DrawTransformed(Matrix42 transform, Vector4 color)
    {
        if (!TryRefresh())
        {
            return;
        }
        // Transform and color are set as material parameters before drawing and reset afterward,
        // so they do not carry over into later draws.
        ServiceRegistry.GetMaterials().ApplyParameters(transform, color, false, false);
        AppStartup.GetThemeManager().BindVertexArray(MainHandle);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, StepCount);
        AppStartup.GetThemeManager().BindVertexArray(0);
        ServiceRegistry.GetMaterials().ResetState();
    }

    public void ComputeNormals(Vector33[] points)
    {
        // Face normals are raw cross products and are not normalized, so each one's length is
        // twice its triangle's area.
        Vector33[] faceNormals = new Vector33[points.Length / 3];
        for (int i = 0; i < faceNormals.Length; i++)
        {
            Vector33 first = points[i * 3 + 0];
            Vector33 second = points[i * 3 + 1];
            Vector33 third = points[i * 3 + 2];
            // For the points (0,0,0), (1,0,0) and (0,1,0), this gives (1,0,0)×(0,1,0) = (0,0,1),
            // so counterclockwise order points the normal toward the viewer.
            faceNormals[i] = Vector33.Cross(second - first, third - first);
        }
        SetGeometry(points, faceNormals);
    }

    public void BuildFromSegments(List<BoundingBox3> boxes, float depth)
    {
        // Each box becomes two triangles, six vertices in all, lying flat at z = depth.
        Vector33[] points = new Vector33[boxes.Count * 6];
        int index = 0;
        foreach (BoundingBox3 box in boxes)
        {
            // Both triangles wind counterclockwise when seen from +z, so a 2 by 3 box gets the
            // normal (0,0,6), pointing toward +z.
            points[index * 6 + 0] = new Vector33(box.Min.X, box.Min.Y, depth);
            points[index * 6 + 1] = new Vector33(box.Max.X, box.Min.Y, depth);
            points[index * 6 + 2] = new Vector33(box.Max.X, box.Max.Y, depth);
            points[index * 6 + 3] = new Vector33(box.Max.X, box.Max.Y, depth);
            points[index * 6 + 4] = new Vector33(box.Min.X, box.Max.Y, depth);
            points[index * 6 + 5] = new Vector33(box.Min.X, box.Min.Y, depth);
            index++;
        }
        ComputeNormals(points);
    }

    public void SetGeometry(Vector33[] points, Vector33[] pointNormals)
    {
        // The push uses the unnormalized face normal, so a triangle moves by offset times twice
        // its area. Each normal moves the three consecutive points of its triangle, and the
        // caller's array is changed in place.
        if (offset > 0)
        {
            for (int i = 0; i < pointNormals.Length; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    points[i * 3 + j] += pointNormals[i] * offset;
                }
            }
        }
        // Per-face normals are copied to each of their triangle's three vertices so that both
        // buffers hold the same count. With 6 points and 2 normals, entries 0–2 get the first
        // normal and entries 3–5 get the second.
        if (pointNormals.Length != points.Length)
        {
            Vector33[] expanded = new Vector33[points.Length];
            for (int i = 0; i < pointNormals.Length; i++)
            {
                expanded[3 * i] = pointNormals[i];
                expanded[3 * i + 1] = pointNormals[i];
                expanded[3 * i + 2] = pointNormals[i];
            }
            pointNormals = expanded;
        }
        normals = pointNormals;
        vertices = points;
        StepCount = points.Length;
    }

    public void BuildHelix(int segments)
    {
        Vector33 center = Vector33.Zero;
        // Each step rotates by 2π/segments around Z, so eight segments move the rim point 45° at a
        // time, starting from UnitX.
        Matrix42 step = Matrix42.CreateFromAxisAngle(Vector33.UnitZ, (float)(2 * Math.PI / segments));
        Vector33 current = Vector33.UnitX;
        Vector33 next = Vector33.Transform(current, step);
        Vector33 apex = Vector33.UnitZ;
        Vector33[] points = new Vector33[segments * 6];
        for (int i = 0; i < segments; i++)
        {
            // The first segment uses the initial pair of rim points; each later segment steps
            // forward so that it starts where the previous one ended.
            if (i > 0)
            {
                current = next;
                next = Vector33.Transform(current, step);
            }
            // Each segment adds a triangle from the rim edge up to the apex at UnitZ, and a second
            // one from the same edge to the center at the origin. The second is wound the other
            // way, so its normal points to -Z.
            points[i * 6 + 0] = new Vector33(current.X + center.X, current.Y + center.Y, current.Z + center.Z);
            points[i * 6 + 1] = new Vector33(next.X + center.X, next.Y + center.Y, next.Z + center.Z);
            points[i * 6 + 2] = new Vector33(apex);
            points[i * 6 + 3] = new Vector33(current.X + center.X, current.Y + center.Y, current.Z + center.Z);
            points[i * 6 + 4] = new Vector33(center);
            points[i * 6 + 5] = new Vector33(next.X + center.X, next.Y + center.Y, next.Z + center.Z);
        }
        ComputeNormals(points);
    }

    public static void DrawCylinder(Vector33 start, Vector33 end, Vector4 color, float thickness)
    {
        Vector33 direction = end - start;
        // Radius is half of the length times thickness, so thickness is relative to the segment's
        // length. For example, start (0,0,0), end (0,0,4) and thickness 0.5 give a radius of 1 and
        // a scale of (1, 1, 4).
        float radius = direction.Length() * thickness * .5f;
        // The shared Scene.Cylinder mesh is scaled by the radius across and by the length along Z,
        // turned so that Z follows the direction, then moved to start.
        Matrix42 transform = (Matrix42.CreateScale(radius, radius, direction.Length()) * Matrix42.CreateAlignment(Vector33.UnitZ, direction.Normalized(), Vector33.Zero) * Matrix42.CreateTranslation(start));
        ServiceRegistry.GetMaterials().ApplyParameters(transform, color, false, false);
        AppStartup.GetMainWindow().Scene.Cylinder.Draw();
        ServiceRegistry.GetMaterials().ResetState();
    }

    public static void DrawCylinderColored(Vector33 start, Vector33 end, uint color, float thickness)
    {
        Vector33 direction = end - start;
        float radius = direction.Length() * thickness * .5f;
        Matrix42 transform = (Matrix42.CreateScale(radius, radius, direction.Length()) * Matrix42.CreateAlignment(Vector33.UnitZ, direction.Normalized(), Vector33.Zero) * Matrix42.CreateTranslation(start));
        // Same placement as DrawCylinder, but it draws through the collision service's highlight
        // layer with a packed uint color instead of through the material service.
        ServiceRegistry.GetCollision().ApplyState(transform, RenderLayer.Highlight, color, false);
        AppStartup.GetMainWindow().Scene.Cylinder.Draw();
        ServiceRegistry.GetCollision().ResetState();
    }
}
