/// <summary>
/// Mesh kinds.
/// </summary>
public enum MeshTypes
{
    ExternalShovel,
}
