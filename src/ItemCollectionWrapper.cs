/*
 * Wraps a list of triangles as an undoable command that removes them from, or puts them back into,
 * the scene's scale layer. The constructor keeps only one triangle per GetLayer value. Initialize
 * and Shutdown both run the removal path, which deselects the triangles. UpdateReverse runs the
 * add path, which hands them back to the scale layer. Both paths publish a ChangedMessage carrying
 * the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemCollectionWrapper : CreationTimestamp, ICommandTarget
{
     private List<Triangle6> items;

     private bool skipNextRemoval;

     public ItemCollectionWrapper(List<Triangle6> triangles, bool skipFirstRemoval)
    {
        List<Triangle6> list = triangles;
        // The key delegate is created once and kept in a static field, so every later construction
        // reuses it instead of allocating a new one.
        Func<Triangle6, int> keySelector = KeyCache.cachedKeySelector ??= new Func<Triangle6, int>(KeyCache.Instance.SelectKey);
        // DistinctBy keeps the first triangle for each layer key. For example, triangles on layers
        // 2, 2 and 5 leave two items: the first layer-2 triangle and the layer-5 one.
        SetItems(list.DistinctBy(keySelector).ToList());
        skipNextRemoval = skipFirstRemoval;
    }

     public List<Triangle6> get_Items()
     {
          return items;
     }

     public void SetItems(List<Triangle6> newItems)
     {
          items = newItems;
     }

     public void NotifyRemoved()
     {
          // The first removal after construction skips Deselect when skipFirstRemoval was set. The
          // change message is still published every time.
          if (skipNextRemoval)
          {
               skipNextRemoval = false;
          }
          else
          {
               AppStartup.GetMainWindow().SceneView.scaleLayer.Deselect(get_Items());
          }
          // The message for a removal leaves the first slot null and puts the list in the second
          // slot; NotifyAdded uses the opposite slots.
          MessageBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage((List<Triangle6>)null, get_Items()));
     }

     public void NotifyAdded()
     {
          ThickLineRenderer renderer = AppStartup.GetMainWindow().SceneView.scaleLayer;
          // The renderer receives the same list object that this wrapper holds, not a copy made
          // here.
          renderer.SetTriangles(get_Items(), true);
          MessageHub hub = MessageBus.GetInstance();
          hub.Publish<ChangedMessage>(new ChangedMessage(get_Items(), (List<Triangle6>)null));
     }

     public void ExecuteNotify()
     {
          NotifyRemoved();
     }

     public string GetDescription()
     {
          return EncodedStringTable.LookupString(-2032522317);
     }

     [Serializable]
     private sealed class KeyCache
     {
          public static Func<Triangle6, int> cachedKeySelector;

          public readonly static ItemCollectionWrapper.KeyCache Instance = new ItemCollectionWrapper.KeyCache();

          internal int SelectKey(Triangle6 triangle)
          {
               return triangle.GetLayer();
          }
     }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => NotifyRemoved();

    /// <summary>
    /// This is the inverse of Initialize: the list goes back to the scale layer and is announced as
    /// added.
    /// </summary>
    void ICommandTarget.UpdateReverse() => NotifyAdded();

    /// <summary>
    /// This reaches the same code as Initialize, so the one-time skip flag affects only whichever
    /// of the two runs first.
    /// </summary>
    void ICommandTarget.Shutdown() => ExecuteNotify();

    string ICommandTarget.DescribeAll() => GetDescription();
}

/// <summary>
/// Draws a small triangle icon in fractional icon coordinates, with lines in the header color and
/// dots at the three corners in the border color.
/// </summary>
internal sealed class TriangleOutlineIcon : IconDrawer
{
     protected override void OnPaintContent()
     {
          // Only the two edges that meet at the lower-left corner (0.2, 0.7) are stroked, each 4
          // units wide.
          DrawLine(0.5f, 0.2f, 0.2f, 0.7f, ColorPalette.GetHeaderFillColor(), 4f);
          DrawLine(0.8f, 0.7f, 0.2f, 0.7f, ColorPalette.GetHeaderFillColor(), 4f);
          DrawDot(new SkiaSharp.SKPoint(0.5f, 0.2f), 0.4f, ColorPalette.GetBorderFillColor(), false);
          DrawDot(new SkiaSharp.SKPoint(0.2f, 0.7f), 0.4f, ColorPalette.GetBorderFillColor(), false);
          DrawDot(new SkiaSharp.SKPoint(0.8f, 0.7f), 0.4f, ColorPalette.GetBorderFillColor(), false);
     }
}
