using System.Collections.Generic;

/// <summary>
/// Picking with a SelectionTracker, as the brush and point selection tools do it (the tracker
/// groups picked ids by the object that owns them). Same scan as CollectNearby: the pixels of the
/// 2r by 2r square strictly inside radius r.
/// </summary>
internal sealed partial class RenderBuffer
{
    /// <summary>
    /// The ids under the circle; with onlyNew set, ids the tracker already holds are skipped. Every
    /// id returned is also added to the tracker (when there is one).
    /// </summary>
    public List<uint> PickIds(int x, int y, int r, SelectionTracker tracker, bool onlyNew)
    {
        List<uint> ids = new List<uint>();
        int rSquared = r * r;
        for (int px = x - r; px < x + r; px++)
        {
            for (int py = y - r; py < y + r; py++)
            {
                if (px < 0 || py < 0 || px > _width - 1 || py > _height - 1)
                {
                    continue;
                }
                uint id = __fpixels[py * _width + px];
                if (onlyNew && tracker != null && tracker.IsTracked(id))
                {
                    continue;
                }
                if ((px - x) * (px - x) + (py - y) * (py - y) < rSquared)
                {
                    ids.Add(id);
                    tracker?.TrackObject(id);
                }
            }
        }
        return ids;
    }

    /// <summary>The brush pick of the selection tool (same as PickIds).</summary>
    public List<uint> PickInCircle(int x, int y, int r, SelectionTracker tracker, bool onlyNew) => PickIds(x, y, r, tracker, onlyNew);

    /// <summary>The id at one pixel (uint.MaxValue outside the buffer).</summary>
    public uint PickAt(int x, int y) => GetPixel(x, y);
}
