/*
 * Runs two timed model steps. Apply times a call to Initialize on the render context. LoadFrom
 * runs, through Profiler, a step that hands any merged vertices to ScaleCache and then clears the
 * field, so a repeat call adds nothing.
 */
using FCore.objects;
using System;
using System.Diagnostics;

internal sealed class ModelCleaner : ElapsedTracker
{
    public ModelCleaner() : base("Final layer modifier")
    {
    }

    public override void Apply(RenderContext A)
    {
        var sw = BeginTiming();
        A.Initialize();
        EndTiming(sw);
    }

    public override void LoadFrom(RenderContext A)
    {
        Stopwatch sw;
        sw = BeginTiming();

        Action instructions = () =>
                             {
                                 if (A.mergedVertices != null)
                                 {
                                     ScaleCache.AddEntryLocked(A.mergedVertices);
                                     A.mergedVertices = null;
                                 }
                             };

        Profiler.Run(instructions);
        EndTiming(sw);
    }
}
