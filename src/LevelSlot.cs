/// <summary>
/// One slot (a thousandth of a height unit) of a contour layer's level table: the level whose
/// height falls in the slot (-1: none), the nearest level above the slot and the nearest below
/// (-1: none).
/// </summary>
internal struct LevelSlot
{
    /// <summary>Level in this slot, or -1.</summary>
    public int Level;

    /// <summary>Nearest level above the slot, or -1.</summary>
    public int Above;

    /// <summary>Nearest level below the slot, or -1.</summary>
    public int Below;

    public LevelSlot(int level, int above, int below)
    {
        Level = level;
        Above = above;
        Below = below;
    }
}
