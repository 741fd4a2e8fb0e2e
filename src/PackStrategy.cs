/// <summary>Where the nesting planner puts the next part: the corner it packs towards, or the default / logical order.</summary>
internal enum PackStrategy
{
    Default,
    BottomLeft,
    BottomRight,
    TopLeft,
    TopRight,
    Logical,
}
