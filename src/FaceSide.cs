/// <summary>
/// Which side of a face.
/// </summary>
public enum FaceSide
{
    Front,
    Back,
    Both,
}
