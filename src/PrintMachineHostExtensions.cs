using System;

/// <summary>Host-window names the machine list screen uses.</summary>
internal static class PrintMachineHostExtensions
{
    /// <summary>Runs the handler when the window asks its content to reload (it was marked changed).</summary>
    public static void AddReloadRequested(this IPrintMachine window, EventHandler handler) => window.AddChangedHandler(handler);

    /// <summary>True once the window is closing or closed, so no more updates should be queued to it.</summary>
    public static bool IsClosing(this IPrintMachine window) => window is System.Windows.Forms.Form form && (form.IsDisposed || form.Disposing);

    /// <summary>Closes the window once a choice is made (Remove).</summary>
    public static void RemoveWindow(this IPrintMachine window) => window.Remove();
}
