using System;

/// <summary>
/// Names used by panels for existing host-window members.
/// </summary>
internal static class PrintMachineNameExtensions
{
    /// <summary>Runs the action on the host's UI thread (InvokeAction).</summary>
    public static void RunOnUiThread(this IPrintMachine machine, Action action)
    {
        machine.InvokeAction(action);
    }

    /// <summary>Enables or disables the host for input (SetEnabled).</summary>
    public static void SetInteractive(this IPrintMachine machine, bool value)
    {
        machine.SetEnabled(value);
    }

    public static void SetHeaderText(this IPrintMachine machine, string text)
    {
        machine.SetCaption(text);
    }
}
