/// <summary>
/// Model kinds.
/// </summary>
public enum FModelType
{
    ModelObject,
}
