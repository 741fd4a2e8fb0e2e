using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Threading;
using SkiaSharp;

internal static class MemoryCompactor
{
    public static void CollectGarbage()
    {
        // The logged time covers both the setting change and the collection.
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        // CompactOnce applies to the next blocking full collection and then resets to Default, so
        // it must be set right before GC.Collect.
        GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
        GC.Collect();
        stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582508303), stopwatch);
    }
}
