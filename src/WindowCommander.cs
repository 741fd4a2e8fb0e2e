/*
 * Posts a bare Win32 message, with both parameters zero, to a top-level window located by the
 * class and window names stored in AppSettings. Nothing is sent when either name is empty or no
 * window matches, and any exception is logged rather than thrown.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class WindowCommander
{
    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
    public static void SendCommand(int command)
    {
        if(string.IsNullOrEmpty(AppSettings.GetInstance().lpWindowName))
            return;
        if(string.IsNullOrEmpty(AppSettings.GetInstance().lpClassName))
            return;
        try
        {
            IntPtr handle = FindWindow(AppSettings.GetInstance().lpClassName, AppSettings.GetInstance().lpWindowName);

            if (IntPtr.Zero != handle)
            {
                // SendMessage blocks until the target window has processed the message, and its
                // return value is ignored.
                SendMessage(handle, command, IntPtr.Zero, IntPtr.Zero);
            }
        }
        catch (Exception ex)
        {
            var message = ex.Message;
            DebugDrawing.LogDebugMessage(message);
        }
    }
}
