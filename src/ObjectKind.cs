/// <summary>
/// Object kinds.
/// </summary>
public enum ObjectKind
{
    Model,
}
