using System;

/// <summary>Host-window names the machine list screen uses.</summary>
internal static class PrintMachineUiNames
{
    /// <summary>Runs the handler when the window asks its content to reload (it was marked changed).</summary>
    public static void AddReloadRequested(this IPrintMachine window, EventHandler handler) => window.AddChangedHandler(handler);
}
