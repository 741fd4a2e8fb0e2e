/// <summary>
/// State of a part outline.
/// </summary>
public enum PartState
{
    Normal,
    Regular,
    Inverted,
    Rectangular,
    Triangulated,
    Smallest,
}
