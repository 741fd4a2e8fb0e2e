/// <summary>
/// Model file types.
/// </summary>
public enum ModelTypes
{
    STL,
}
