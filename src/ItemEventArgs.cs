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
    void __n4c16ffcab53be51c17b256c4(string text);

    /// <summary>The window's header text.</summary>
    string __na0691aff49f81f8ef09e4692();

    /// <summary>True while the window is closing.</summary>
    bool __nea174bb0d656b539417d72d9();

    /// <summary>The check run when the user starts the window's job; false stops it.</summary>
    void __ne17240e16658cba16678a404(Func<bool> start);

    /// <summary>The check run when the user cancels; false keeps the window open.</summary>
    void __n5ee7590037cb8929b6c977d1(Func<bool> cancel);

    /// <summary>Sets the window's width.</summary>
    void __n40fb5f0b2856dccb0066e39e(int width);

    /// <summary>Sets the window's minimum height.</summary>
    void __n9d15fefd6974a24a3f6165a2(int height);

    /// <summary>Runs the action on the window's UI thread.</summary>
    void __n32de91e8c16ba7150fe65f31(Action action);

    void __n91b2756a0aff5e9bf7fb51c0(SKBitmap image);

    /// <summary>Keeps the window above the main window.</summary>
    void __n50190e07d43949cdc715bd92(bool topMost);
}
