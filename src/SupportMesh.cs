/*
 * Groups a render context with a scale, facet points, flags and wire mesh parameters.
 */
#nullable enable
internal sealed class SupportMesh
{
    public RenderContext Model;
    public float Scale;
    public Vector2[] Facets;
    public uint Flags;
    public WireMesh Parameters;
}
