using System.Collections.Generic;

internal sealed class RenderQueue
{
    /// <summary>
    /// Both cosines stay 0 until Refresh copies them from SceneState.
    /// </summary>
    public static float NonCriticalOverhangCos = 0f;

    public static float CriticalOverhangCos = 0f;

    public static readonly object QueueLock = new object();

    public static void Refresh()
    {
        RenderQueue.NonCriticalOverhangCos = SceneState.GetNonCriticalOverhangCos();
        RenderQueue.CriticalOverhangCos = SceneState.GetCriticalOverhangCos();
    }

    /// <summary>
    /// Steppers are dropped without error when null, in console mode, or when the main window, SceneView
    /// or pendingDisposables is missing.
    /// </summary>
    public static void Enqueue(IStepper stepper)
    {
        if (stepper == null)
        {
            return;
        }

        if (AppStartup.consoleMode)
        {
            return;
        }

        if (AppStartup.GetMainWindow() == null)
        {
            return;
        }

        if (AppStartup.GetMainWindow().SceneView == null)
        {
            return;
        }

        if (AppStartup.GetMainWindow().SceneView.pendingDisposables != null)
        {
            // The add happens under QueueLock, so any code reading or draining pendingDisposables must take the
            // same lock.
            lock (RenderQueue.QueueLock)
            {
                AppStartup.GetMainWindow().SceneView.pendingDisposables.Add(stepper);
            }
            return;
        }

        return;
    }

    public static void EnqueueAll(IEnumerable<IStepper> steppers)
    {
        foreach (IStepper item in steppers)
        {
            Enqueue(item);
        }
    }

    /// <summary>
    /// Begin and End do nothing.
    /// </summary>
    public static void Begin()
    {
    }

    public static void End()
    {
    }
}
