using System.Collections.Generic;

public sealed partial class BoundingBox2
{
    /// <summary>
    /// The box around all parts: each part's secondary box (with its supports) when withSupports
    /// is set, else its primary box. Parts without a box are skipped; with none left the box is
    /// empty at the origin.
    /// </summary>
    public BoundingBox2(List<FCore.objects.ObjectGroup> parts, bool withSupports)
    {
        bool any = false;
        foreach (FCore.objects.ObjectGroup part in parts ?? new List<FCore.objects.ObjectGroup>())
        {
            BoundingBox2 box = withSupports ? part.GetSecondaryBounds() ?? part.GetPrimaryBounds() : part.GetPrimaryBounds();
            if (box == null)
                continue;
            if (!any)
            {
                min = box.GetMin();
                max = box.GetMax();
                any = true;
            }
            else
            {
                min = Vector3.Min(min, box.GetMin());
                max = Vector3.Max(max, box.GetMax());
            }
        }
    }
}
