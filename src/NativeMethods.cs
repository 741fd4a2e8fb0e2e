/*
 * Win32 interop declarations plus a debug-only guard on GUI resource counts. GuardHandleCount
 * returns at once unless a debugger is attached. Otherwise it reads the GDI and USER object counts
 * through GetGuiResources and throws when the USER count passes a limit. Mode and CallCount are
 * static, so all callers share them.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

public static class NativeMethods
{
    public static DisplayMode Mode = DisplayMode.Normal;
    public static int CallCount = 0;

    [DllImport("User32", EntryPoint = "GetGuiResources")]
    public extern static int GetGuiResources(IntPtr hProcess, int flags);

    [DllImport("gdi32.dll")]
    static extern int EnumObjects(IntPtr hdc, int objectType, HandleCallback callback, IntPtr data);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr GetDC(IntPtr hWnd);

    public static void GuardHandleCount(IntPtr handle)
    {
        if (Debugger.IsAttached == false)
        {
            return;
        }

        int getGdiObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 0/*GR_GDIOBJECTS*/);
        int getUserObjects = GetGuiResources(Process.GetCurrentProcess().Handle, 1/*GR_USEROBJECTS*/);
        // Only the USER count is tested, so 2001 throws and 2000 does not. Both counts are logged
        // before the throw.
        if (getUserObjects > 2000)
        {
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032592807) + getGdiObjects.ToString());
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032592727) + getUserObjects.ToString());
            throw new Exception(EncodedStringTable.LookupString(-2032592715));
        }
    }

    /// <summary>
    /// Has the same signature as HandleCallback. Each call adds one to CallCount and returns 1.
    /// </summary>
    public static int TrackCall(IntPtr handle, IntPtr data)
    {
        CallCount++;
        return 1;
    }

    private static class CallbackHolder
    {
        public static HandleCallback Callback;
    }

    private delegate int HandleCallback(IntPtr handle, IntPtr data);
}
