using System;
using System.Collections.Generic;
using System.Threading;
using FCore.objects;

/// <summary>Profiler members under the names their callers use.</summary>
internal static partial class Profiler
{
    public static void RunOnUi(Action action) => RunOnUiThread(action);

    /// <summary>The shared preview renderer.</summary>
    public static PreviewRenderer Renderer
    {
        get => Preview;
        set => Preview = value;
    }
}

/// <summary>
/// The UI-side helpers under the names the panels and commands use: running on the UI thread,
/// the busy state (wait cursor) that Begin/End, Start/Stop and Begin/End bracket, and the checks
/// that ask before supports and bases are dropped.
/// </summary>
internal static partial class Profiler
{
    private static int busyDepth;

    public static void Invoke(Action action) => RunOnUiThread(action);

    public static void Run(Action action) => RunOnUiThread(action);

    public static bool IsOnMainThread() => IsUiThread();

    /// <summary>True when there is a window to update: not in console mode and on the UI thread.</summary>
    public static bool IsActive() => !AppHost.RunsInConsole && IsUiThread();

    /// <summary>Hands the action to the host to run later on the UI thread (inline in console mode).</summary>
    public static void Schedule(Action action)
    {
        if (AppHost.RunsInConsole)
        {
            action();
            return;
        }
        AppHost.ajpy()?.pfc(action);
    }

    public static void Dispatch(Action action) => Schedule(action);

    /// <summary>Runs the action and logs how long it took.</summary>
    public static void Measure(Action action)
    {
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();
        action();
        stopwatch.Stop();
        DebugDrawing.LogDebugTiming(action.Method.Name, stopwatch);
    }

    /// <summary>Runs the action; an exception is logged instead of passed on.</summary>
    public static void SafeRun(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            DebugDrawing.LogDebugMessage(ex.ToString());
        }
    }

    /// <summary>Enters the busy state; the first level shows the wait cursor.</summary>
    public static void Begin()
    {
        if (Interlocked.Increment(ref busyDepth) == 1 && IsActive())
        {
            AppHost.GetMainWindow().SetCursor(CursorKind.Wait);
        }
    }

    /// <summary>Leaves the busy state; the last level puts the default cursor back.</summary>
    public static void End()
    {
        int depth = Interlocked.Decrement(ref busyDepth);
        if (depth < 0)
        {
            Interlocked.Exchange(ref busyDepth, 0);
            depth = 0;
        }
        if (depth == 0 && IsActive())
        {
            AppHost.GetMainWindow().SetCursor(CursorKind.Default);
        }
    }

    public static void Start() => Begin();

    public static void Stop() => End();

    public static bool ConfirmSelection(List<RenderContext> models) => ClearSupports(models);

    public static bool ValidateSelection(List<RenderContext> models) => ClearSupports(models);

    public static bool CanEdit(RenderContext model) => ClearSupports(model);

    public static bool IsAelementItemIsNotInBuilding(RenderContext model) => ClearSupports(model);

    public static bool IsEditable(RenderContext model) => ClearSupports(model);

    /// <summary>True when exactly the one model the tool needs is selected (or, with apply, can be).</summary>
    public static bool CanStart(bool apply) => RegenerateSelectedBase(apply);

    public static void WarnEmpty() => ShowSelectionHint();

    public static void WarnNoModels() => ShowSelectionHint();
}
