/*
 * Records marked element indices per scene object. TrackObject looks for a tracked range covering
 * the index and adds one for the owning object the first time. IsTracked consults that range.
 * RefreshAll clears the marks but keeps the ranges.
 */
using FCore.objects;
using System.Collections.Generic;
using System.Linq;

internal sealed class SelectionTracker
{
    public List<FlagRange> trackedObjects = new List<FlagRange>();

    public SelectionTracker()
    {
    }

    public void TrackObject(uint index)
    {
        foreach (FlagRange item in trackedObjects)
        {
            if (item.ContainsIndex(index))
            {
                item.MarkIndex(index);
                return;
            }
        }
        // The scene is searched only when no tracked range covers the index; an index that no
        // object owns is ignored.
        ObjectGroup objectGroup = SceneState.stlObjects.FirstOrDefault((ObjectGroup l) => l.OwnsIndex(index));
        if (objectGroup != null)
        {
            FlagRange item2 = new FlagRange(objectGroup);
            trackedObjects.Add(item2);
            item2.MarkIndex(index);
        }
    }

    public bool IsTracked(uint index)
    {
        foreach (var item2 in trackedObjects)
        {
            if (item2.ContainsIndex(index))
            {
                // The first range that covers the index decides the answer.
                return item2.IsMarked(index);
            }
        }
        return false;
    }

    public void RefreshAll()
    {
        foreach (FlagRange item in trackedObjects)
        {
            item.ClearFlags();
        }
    }
}
