/*
 * Holds a record whose fields are set once by the constructor, together with a static helper that
 * forces a full garbage collection with one-time compaction of the large object heap and logs how
 * long it took.
 */
using System.Diagnostics;
using FCore.objects;

internal sealed class SliceInfo : ObjectBase
{
    public ObjectGroup Style;

    public Vector33 Start;

    public Vector33 End;

    public int Id;

    public InverseRay Source;

    public Triangle6 Payload;

    public int RowIndex;

    public int ColumnIndex;

    public int Level;

    /// <summary>
    /// Arguments map to fields of other names: scaling to Id, sizePix to Start, moveSizePix to End,
    /// xPix to RowIndex, yPix to ColumnIndex and state to Level.
    /// </summary>
    public SliceInfo(int xPix, int yPix, int state, ObjectGroup gcode,
        Vector33 sizePix, Vector33 moveSizePix, Triangle6 platform, int scaling, InverseRay modelId)
    {
        this.Id = scaling;
        this.Start = sizePix;
        this.End = moveSizePix;
        this.Style = gcode;
        this.Source = modelId;
        this.Payload = platform;
        this.RowIndex = xPix;
        this.ColumnIndex = yPix;
        this.Level = state;
    }
}

internal static class MemoryCompactor
{
    public static void CompactMemory()
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        // CompactOnce applies to the next full blocking collection and then resets, so it is set
        // right before GC.Collect, which performs that collection.
        System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
        System.GC.Collect();
        stopwatch.Stop();
        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032505331), stopwatch);
    }
    /// <summary>Same as CompactMemory (the name some callers use).</summary>
    public static void CollectGarbage()
    {
        CompactMemory();
    }
}
