/*
 * Sends a message code to another top-level window found by the class and window names in the
 * settings, and does nothing if either name is empty or no window matches.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class WindowMessenger
{
    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    private static extern IntPtr FindWindow(
    String lpClassName,
    String lpWindowName);

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern Int32 SendMessage(
    IntPtr hWnd,
    Int32 Msg,
    IntPtr wParam,
    IntPtr lParam);

    public static void SendMessageToWindow(int message)
    {
        if (String.IsNullOrEmpty(SceneState.GetSettings().lpWindowName))
            return;

        if (String.IsNullOrEmpty(SceneState.GetSettings().lpClassName))
            return;

        try
        {
            IntPtr handle = FindWindow(SceneState.GetSettings().lpClassName, SceneState.GetSettings().lpWindowName);
            if (handle != IntPtr.Zero) {
                // SendMessage waits until the target window handles the message. Its result is
                // ignored, and any exception from the lookup or the send is only logged.
                SendMessage(handle, message, IntPtr.Zero, IntPtr.Zero);
            }
        }
        catch (Exception e)
        {
            String error = e.Message;
            DebugDraw.LogMessage(error);
        }
    }
}
