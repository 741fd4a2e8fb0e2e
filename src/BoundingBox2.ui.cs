using System.Collections.Generic;
using FCore.objects;

public sealed partial class BoundingBox2
{
    /// <summary>
    /// The box around all the groups: their primary bounds, or their secondary bounds when
    /// useSecondary is set. Groups without bounds are skipped; with none at all the box is empty
    /// (both corners at the origin).
    /// </summary>
    public BoundingBox2(List<ObjectGroup> groups, bool useSecondary)
    {
        bool any = false;
        Vector3 low = default;
        Vector3 high = default;
        foreach (ObjectGroup group in groups)
        {
            BoundingBox2 box = useSecondary ? group.GetSecondaryBounds() : group.GetPrimaryBounds();
            if (box == null)
                continue;
            low = any ? Vector3.Min(low, box.GetMin()) : box.GetMin();
            high = any ? Vector3.Max(high, box.GetMax()) : box.GetMax();
            any = true;
        }
        SetMin(low);
        SetMax(high);
    }

    /// <summary>The box around the groups' primary bounds.</summary>
    public BoundingBox2(List<ObjectGroup> groups) : this(groups, false)
    {
    }
}
