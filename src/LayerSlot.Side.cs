/// <summary>
/// The triangulator's name for <see cref="LayerSlot.Index"/>: the edge of the containing triangle the
/// point lies on (1 to 3), or zero or less when it lies inside.
/// </summary>
internal sealed partial class LayerSlot
{
    public int Side
    {
        get => Index;
        set => Index = value;
    }
}
