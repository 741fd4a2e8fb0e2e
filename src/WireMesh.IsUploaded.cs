/// <summary>Caller name used by GumballTool.</summary>
internal sealed partial class WireMesh
{
    /// <summary>True once a Build method has given the mesh its segments.</summary>
    public bool HasPositions() => positions != null;
}
