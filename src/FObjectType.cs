/// <summary>
/// Object kinds.
/// </summary>
public enum FObjectType
{
    mesh,
}
