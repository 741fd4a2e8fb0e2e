/// <summary>
/// The names other parts of the program use for a layer band: its thickness (Width) and the
/// level it is sliced at (its Center).
/// </summary>
public sealed partial class Segment2
{
    /// <summary>Slicing level: the middle of the band.</summary>
    public float SliceLevel
    {
        get => Center;
        set => Center = value;
    }

    /// <summary>Layer thickness.</summary>
    public float LayerThickness
    {
        get => Width;
        set => Width = value;
    }

    public float Thickness
    {
        get => Width;
        set => Width = value;
    }

    public float Height
    {
        get => Width;
        set => Width = value;
    }
}
