using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The points picked on the models while a support tool runs (the scene's point items: the
/// position is StartKind, the surface normal EndKind, the model Owner), in pick order.
/// </summary>
internal static class PickedSupportPoints
{
    public static List<ItemModel> Get()
    {
        IEnumerable<ItemModel> items = (IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs;
        return items == null ? new List<ItemModel>() : items.Where(item => item != null && item.Owner != null).ToList();
    }

    /// <summary>The picks of the model picked first (the tools build one support object per model).</summary>
    public static List<ItemModel> OfFirstModel()
    {
        List<ItemModel> picks = Get();
        if (picks.Count == 0)
        {
            return picks;
        }
        FCore.objects.RenderContext model = picks[0].Owner;
        return picks.Where(item => ReferenceEquals(item.Owner, model)).ToList();
    }
}
