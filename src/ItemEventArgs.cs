using System;
using SkiaSharp;

/// <summary>
/// The window a ChartViewBase panel is shown in (the model the panel is built on): its title and
/// state, its size, the primary (accept) and secondary (cancel/close) change events the panel
/// handles, and the checks and steps a wizard-like panel hooks in (close check, start, cancel,
/// next).
/// </summary>
public interface ItemEventArgs
{
    void SetTitle(string title);

    /// <summary>Whether the window's accept button can be used.</summary>
    void SetReady(bool ready);

    void SetExpanded(bool expanded);

    void SetCollapsible(bool collapsible);

    void SetInitialized(bool initialized);

    void SetVisible(bool visible);

    void SetHeight(int height);

    void SetInteractive(bool interactive);

    /// <summary>Whether the user may close (remove) the window.</summary>
    void AllowRemoval(bool allow);

    void AddPrimaryChangedHandler(EventHandler handler);

    void AddSecondaryChangedHandler(EventHandler handler);

    /// <summary>The check run before the window closes; false keeps it open.</summary>
    void AddCloseHandler(Func<bool> canClose);

    /// <summary>The step run when the user goes on (Next); false stays on the page.</summary>
    void AddNextHandler(Func<bool> next);

    void Refresh();

    void Reload();

    void Close();

    void FBringToFront();

    /// <summary>Shows a message in the window's status line.</summary>
    void DebugShow(string message);

    void UpdateItem(object item);

    /// <summary>Sets the window's header text.</summary>
    void SetHeaderText(string text);

    /// <summary>The window's header text.</summary>
    string GetHeaderText();

    /// <summary>True while the window is closing.</summary>
    bool IsClosing();

    /// <summary>The check run when the user starts the window's job; false stops it.</summary>
    void AddStartHandler(Func<bool> start);

    /// <summary>The check run when the user cancels; false keeps the window open.</summary>
    void AddCancelHandler(Func<bool> cancel);

    /// <summary>Sets the window's width.</summary>
    void SetWidth(int width);

    /// <summary>Sets the window's minimum height.</summary>
    void SetMinimumHeight(int height);

    /// <summary>Runs the action on the window's UI thread.</summary>
    void RunOnUiThread(Action action);

    void SetWindowIcon(SKBitmap image);

    /// <summary>Keeps the window above the main window.</summary>
    void SetTopMost(bool topMost);
}
