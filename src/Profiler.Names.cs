using System;

/// <summary>Profiler members under the names their callers use.</summary>
internal static partial class Profiler
{
    /// <summary>Runs the action on the UI thread (see RunOnUiThread).</summary>
    public static void pxo(Action action) => RunOnUiThread(action);

    public static void RunOnUi(Action action) => RunOnUiThread(action);

    /// <summary>The shared preview renderer.</summary>
    public static PreviewRenderer Renderer
    {
        get => Preview;
        set => Preview = value;
    }
}
