using System.Collections.Generic;

/// <summary>
/// A box selection in design mode: the picked ids and the ray through the box centre.
/// </summary>
public sealed class MultiSelectEvent : ObjectBase, IModelItem
{
    public readonly HashSet<uint> SelectionIds;
    public readonly Ray Ray;

    public MultiSelectEvent(HashSet<uint> selectionIds, Ray ray)
    {
        SelectionIds = selectionIds;
        Ray = ray;
    }
}
