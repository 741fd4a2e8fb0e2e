/*
 * Base for named operations that time themselves: StartTimer hands out a running Stopwatch, and
 * StopTimer adds its elapsed milliseconds to the shared ElapsedTicks counter, which Describe
 * prints after the formatted name. Both timer calls do nothing while the operation is disabled,
 * and the constructor enables it. Subclasses also get two helpers that split a chunk list into
 * numbered groups, either by GroupGuid or by connectivity.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

public abstract class TimedOperation
{
    private string _name;
    public long ElapsedTicks;
    private bool _enabled;
    private bool _visible = true;

    public TimedOperation(string pName)
    {
        SetName(pName);
        SetEnabled(true);
    }

    public string GetName()
    {
        return _name;
    }

    public void SetName(string pName)
    {
        _name = pName;
    }

    public bool IsEnabled()
    {
        return _enabled;
    }

    public void SetEnabled(bool pEnabled)
    {
        _enabled = pEnabled;
    }

    public bool IsVisible()
    {
        return _visible;
    }

    public void SetVisible(bool pVisible)
    {
        _visible = pVisible;
    }

    public virtual void CollectObjects(List<FCore.objects.ObjectGroup> pObjects)
    {
    }

    /// <summary>
    /// Returns null when disabled, and StopTimer accepts that null, so callers can pair the two
    /// calls without checking.
    /// </summary>
    public virtual Stopwatch StartTimer()
    {
        if (!IsEnabled())
        {
            return null;
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        return stopwatch;
    }

    public virtual void StopTimer(Stopwatch pStopwatch)
    {
        if (!IsEnabled())
        {
            return;
        }

        if (pStopwatch == null)
        {
            return;
        }

        pStopwatch.Stop();
        // Interlocked keeps concurrent StopTimer calls from losing additions; the amount added is
        // whole milliseconds, so 1.7 ms adds 1.
        Interlocked.Add(ref ElapsedTicks, pStopwatch.ElapsedMilliseconds);
    }

    public virtual string Describe()
    {
        return ListUtil.FormatName(GetName()) + EncodedStringTable.LookupString(-2032504182) + ElapsedTicks.ToString() + EncodedStringTable.LookupString(-2032502315);
    }

    /// <summary>
    /// Keys run 0, 1, 2 and so on, one per distinct GroupGuid; guids 7, 7, 3 give two groups, one
    /// holding two chunks and one holding one.
    /// </summary>
    protected Dictionary<int, List<Chunk>> GroupByGuid(List<Chunk> pChunks)
    {
        var groups = new Dictionary<int, List<Chunk>>();
        var guids = pChunks.Select(chunk => chunk.GroupGuid).Distinct().ToList();

        foreach (var guid in guids)
        {
            var group = pChunks.Where(chunk => chunk.GroupGuid == guid).ToList();
            groups.Add(groups.Count, group);
        }

        return groups;
    }

    /// <summary>
    /// Breadth-first search: each pass starts at the lowest unvisited index and gathers every chunk
    /// reachable through IsConnectedTo. With A and B linked and C alone, key 0 holds A and B and
    /// key 1 holds C. An empty list returns an empty dictionary.
    /// </summary>
    protected Dictionary<int, List<Chunk>> GroupConnected(List<Chunk> pChunks)
    {
        var groups = new Dictionary<int, List<Chunk>>();
        var visited = new bool[pChunks.Count];
        var queued = new bool[pChunks.Count];
        var processed = 0;

        while (processed < pChunks.Count)
        {
            var start = -1;
            for (var i = 0; i < pChunks.Count; i++)
            {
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

            var queue = new Queue<int>();
            var group = new List<Chunk>();
            queue.Enqueue(start);

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                visited[current] = true;
                processed++;
                group.Add(pChunks[current]);

                for (var j = 0; j < pChunks.Count; j++)
                {
                    if (!visited[j] && !queued[j] && pChunks[j].IsConnectedTo(pChunks[current]))
                    {
                        queue.Enqueue(j);
                        // The queued flag stops an index from entering the queue twice before it
                        // is dequeued and marked visited.
                        queued[j] = true;
                    }
                }
            }

            groups.Add(groups.Count, group);
        }

        return groups;
    }
}
