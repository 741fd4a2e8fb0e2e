/// <summary>
/// Kind of user resource.
/// </summary>
public enum ResourceKind
{
    UserObjects,
}
