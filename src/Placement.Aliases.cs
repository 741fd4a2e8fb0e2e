/// <summary>
/// The names the job settings panel uses for a machine placement: the offset is the lower corner
/// and the spacing the size, so offset plus spacing is the upper corner.
/// </summary>
public sealed partial class Placement
{
    public Vector2 Offset => Min;

    public Vector2 Spacing => Size;
}
