/*
 * Keeps a named handler's running and enabled flags, sums the milliseconds of timed work, and
 * splits contours into numbered groups. StartTimer and StopTimer work as a pair: the stopwatch one
 * returns is what the other stops and adds to TotalElapsedMs, and neither does anything once the
 * handler is not running. GroupByKey groups by shared PartGuid, while GroupConnected follows
 * contact between contours transitively.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

public abstract partial class HandlerBase
{
    private string name;
    /// <summary>
    /// A field, so StopTimer can pass it by ref to Interlocked.Add and concurrent StopTimer calls
    /// add without lost updates.
    /// </summary>
    public long TotalElapsedMs;
    private bool running;
    private bool enabled = true;

    public HandlerBase(string name)
    {
        SetName(name);
        // Handlers begin running, so timing is active from construction; enabled also starts as
        // true.
        SetRunning(true);
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public bool IsRunning()
    {
        return running;
    }

    public void SetRunning(bool value)
    {
        running = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public virtual void OnItemsLoaded(List<RenderContext> items)
    {
    }

    public virtual Stopwatch StartTimer()
    {
        if (!IsRunning())
        {
            // StopTimer accepts this null and then skips the update.
            return null;
        }

        Stopwatch stopwatch = Stopwatch.StartNew();
        return stopwatch;
    }

    public virtual void StopTimer(Stopwatch stopwatch)
    {
        // Also skips when the handler stopped running between StartTimer and StopTimer, so that
        // interval is not counted.
        if (!IsRunning() || stopwatch == null)
        {
            return;
        }

        stopwatch.Stop();
        Interlocked.Add(ref TotalElapsedMs, stopwatch.ElapsedMilliseconds);
    }

    public virtual string Describe()
    {
        string text = GeometryExtensions.ToStringOrEmpty(GetName());
        return text + ResourceStrings.GetString(1582509573) + TotalElapsedMs.ToString() + ResourceStrings.GetString(1582507890);
    }

    /// <summary>
    /// Groups contours that share the same PartGuid value. Group keys run 0..n-1 in the order each value
    /// first appears. An empty list gives an empty dictionary.
    /// </summary>
    protected Dictionary<int, List<Contour>> GroupByKey(List<Contour> contours)
    {
        Dictionary<int, List<Contour>> groups = new Dictionary<int, List<Contour>>();
        List<Guid> keys = contours.Select(contour => contour.PartGuid).Distinct().ToList();
        foreach (Guid key in keys)
        {
            // Each distinct key rescans the whole list, so the cost grows with keys times
            // contours; order within a group follows the input.
            List<Contour> group = contours.Where(contour => contour.PartGuid == key).ToList();
            groups.Add(groups.Count, group);
        }

        return groups;
    }

    /// <summary>
    /// Breadth-first grouping over the IsConnectedTo relation, so contact is transitive: if A touches B and B
    /// touches C, all three share one group even when A and C do not touch.
    /// </summary>
    protected Dictionary<int, List<Contour>> GroupConnected(List<Contour> contours)
    {
        Dictionary<int, List<Contour>> groups = new Dictionary<int, List<Contour>>();
        // visited marks contours already dequeued into a group; queued stops a contour that
        // touches several group members from being enqueued twice.
        bool[] visited = new bool[contours.Count];
        bool[] queued = new bool[contours.Count];
        int processed = 0;
        while (processed < contours.Count)
        {
            int start = -1;
            for (int i = 0; i < contours.Count; i++)
            {
                // The first unvisited contour seeds the next group, so group keys follow the input
                // position of each group's earliest member.
                if (!visited[i])
                {
                    start = i;
                    break;
                }
            }

            if (start == -1)
            {
                break;
            }

            Queue<int> queue = new Queue<int>();
            List<Contour> group = new List<Contour>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                int current = queue.Dequeue();
                visited[current] = true;
                processed++;
                group.Add(contours[current]);
                // Every remaining contour is tested against the current one, giving quadratic
                // IsConnectedTo calls. Example: A touches B, B touches C, D touches none gives
                // {0:[A,B,C], 1:[D]}.
                for (int i = 0; i < contours.Count; i++)
                {
                    if (!visited[i] && !queued[i] && contours[i].IsConnectedTo(contours[current]))
                    {
                        queue.Enqueue(i);
                        queued[i] = true;
                    }
                }
            }

            groups.Add(groups.Count, group);
        }

        return groups;
    }
}
