using System.Collections.Generic;
using FCore.objects;

/// <summary>The box around several scene objects (paste offsets, export bounds, group sizes).</summary>
public sealed partial class BoundingBox2
{
    /// <summary>
    /// The smallest box holding every group's secondary box (useSecondary) or primary box; an empty
    /// list gives an empty box at the origin.
    /// </summary>
    public BoundingBox2(List<ObjectGroup> groups, bool useSecondary)
        : this(Vector3.Zero2, Vector3.Zero2)
    {
        bool first = true;
        foreach (ObjectGroup group in groups)
        {
            BoundingBox2 box = useSecondary ? group.GetSecondaryBounds() : group.GetPrimaryBounds();
            if (box == null)
            {
                continue;
            }
            if (first)
            {
                SetMin(box.GetMin());
                SetMax(box.GetMax());
                first = false;
            }
            else
            {
                voi(box);
            }
        }
    }

    /// <summary>The same corners as a BoundingBox2 (the other layer's box type); a copy, so changes do not go back.</summary>
    public static implicit operator BoundingBox2(BoundingBox box) => box == null ? null : new BoundingBox2(box.GetMin(), box.GetMax());
}
