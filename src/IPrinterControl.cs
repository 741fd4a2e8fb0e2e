/*
 * Controls a print run: start, stop, pause and resume, progress as a float, a layer count and
 * current layer, and a mode and settings. Listeners use add and remove pairs for started, finished
 * and error events, which carry plain EventArgs, and for progress, status, layer and warning
 * events, which carry MouseEventData.
 */
#nullable enable
using System;

public interface IPrinterControl
{
    void AddStartedHandler(EventHandler handler);
    void RemoveStartedHandler(EventHandler handler);
    void AddFinishedHandler(EventHandler handler);
    void RemoveFinishedHandler(EventHandler handler);
    void AddErrorHandler(EventHandler handler);
    void RemoveErrorHandler(EventHandler handler);
    void AddProgressHandler(EventHandler<MouseEventData> handler);
    void RemoveProgressHandler(EventHandler<MouseEventData> handler);
    void AddStatusHandler(EventHandler<MouseEventData> handler);
    void RemoveStatusHandler(EventHandler<MouseEventData> handler);
    void AddLayerHandler(EventHandler<MouseEventData> handler);
    void RemoveLayerHandler(EventHandler<MouseEventData> handler);
    void AddWarningHandler(EventHandler<MouseEventData> handler);
    void RemoveWarningHandler(EventHandler<MouseEventData> handler);
    int GetLayerCount();
    void SetLayerCount(int count);
    int GetCurrentLayer();
    void SetCurrentLayer(int layer);
    void SetMode(CursorKind mode);
    /// <summary>
    /// Settings are passed in and out as a ScreenPoint value.
    /// </summary>
    ScreenPoint GetSettings();
    void SetSettings(ScreenPoint settings);
    void Start();
    void Stop();
    void Pause();
    void Resume();
    float GetProgress();
}
