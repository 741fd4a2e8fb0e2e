using SkiaSharp;

/// <summary>
/// The shared mesh primitives the support and lattice renderers draw and copy: a unit cube, spheres of radius 0.5
/// and unit prisms (a many-sided one for cones, a four-sided one for pyramids). Initialize builds them once the GL
/// context exists (their GL buffers are made at the first draw); Shutdown deletes the GL objects.
/// </summary>
internal static class Drawing2
{
    /// <summary>Unit box from x 0..1, y and z -0.5..0.5, scaled along a segment.</summary>
    public static CubeGeometry Cube;

    /// <summary>Sphere for support nodes and tips.</summary>
    public static TorusModel Sphere;

    /// <summary>Sphere for support tips.</summary>
    public static TorusModel TipMesh;

    /// <summary>Sphere for helper tips and lattice nodes.</summary>
    public static TorusModel HelperSphere;

    /// <summary>Round prism (cone/cylinder between two radii).</summary>
    public static PrismMesh Cone;

    /// <summary>Round prism for support beams.</summary>
    public static PrismMesh ConeMesh;

    /// <summary>Four-sided prism (pyramid frustum).</summary>
    public static PrismMesh Pyramid;

    /// <summary>Four-sided prism for square beams.</summary>
    public static PrismMesh PyramidMesh;

    /// <summary>Beam shape of lattices.</summary>
    public static ConfigFlags LatticeBeam;

    /// <summary>Plate shape of lattices.</summary>
    public static ConfigFlags LatticePlate;

    /// <summary>Beam shape of lattices whose beams are marked.</summary>
    public static ConfigFlags MarkedLatticeBeam;

    /// <summary>Sides of the round prisms.</summary>
    public const int RoundSides = 16;

    /// <summary>Segments of the spheres.</summary>
    public const int SphereSegments = 16;

    public static void Initialize()
    {
        Cube = new CubeGeometry();
        Sphere = new TorusModel(SphereSegments);
        TipMesh = Sphere;
        HelperSphere = Sphere;
        Cone = new PrismMesh(RoundSides);
        ConeMesh = Cone;
        Pyramid = new PrismMesh(4);
        PyramidMesh = Pyramid;
        LatticeBeam = Cone;
        MarkedLatticeBeam = new PrismMesh(RoundSides);
        LatticePlate = Cube;
    }

    public static void Shutdown()
    {
        foreach (ConfigFlags primitive in new ConfigFlags[] { Cube, Sphere, Cone, Pyramid, MarkedLatticeBeam })
        {
            primitive?.End();
        }
    }
}

/// <summary>
/// The names the structural-member renderers use for the primitives' draw and copy calls.
/// </summary>
internal static class PrimitiveExtensions
{
    /// <summary>Draws the sphere at position with the given size and colour.</summary>
    public static void Draw(this TorusModel sphere, Vector33 position, float size, SKColor color) => sphere.DrawMesh(position, size, color);

    /// <summary>Draws the sphere into the pick buffer with the pick mask.</summary>
    public static void DrawPick(this TorusModel sphere, Vector33 position, float size, SKColor color, uint pickMask) => sphere.DrawMeshWithFlags(position, size, color, pickMask);

    /// <summary>Copies the sphere, scaled and moved to offset, into the given arrays.</summary>
    public static void Tessellate(this TorusModel sphere, Triangle2[] triangles, Vector33[] vertices, ref int vertexCount, ref int triangleCount, ref Vector33 offset, float scale)
        => sphere.AppendGeometry(triangles, vertices, ref vertexCount, ref triangleCount, ref offset, scale);

    /// <summary>Draws the prism from start (radius) to end (radius).</summary>
    public static void Draw(this PrismMesh prism, Vector33 start, float startRadius, Vector33 end, float endRadius, SKColor color) => prism.RenderLine(start, startRadius, end, endRadius, color);

    public static void DrawPick(this PrismMesh prism, Vector33 start, float startRadius, Vector33 end, float endRadius, SKColor color, uint pickMask)
        => prism.RenderLineThick(start, startRadius, end, endRadius, color, pickMask);

    /// <summary>Copies the prism between the two points into the given arrays.</summary>
    public static void Tessellate(this PrismMesh prism, Triangle2[] triangles, Vector33[] vertices, ref int vertexIndex, ref int triangleIndex, ref Vector33 start, float startRadius, ref Vector33 end, float endRadius)
        => prism.AppendFaceTriangles(triangles, vertices, ref vertexIndex, ref triangleIndex, ref start, startRadius, ref end, endRadius);

    public static void AppendVertices(this PrismMesh prism, Triangle2[] triangles, Vector33[] vertices, ref int vertexIndex, ref int triangleIndex, ref Vector33 start, float startRadius, ref Vector33 end, float endRadius)
        => prism.AppendFaceTriangles(triangles, vertices, ref vertexIndex, ref triangleIndex, ref start, startRadius, ref end, endRadius);
}
