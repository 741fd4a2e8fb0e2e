/*
 * Keeps process-wide state for one native window session. InitializeSiApp stores the host window
 * handle, initializes the library, prepares open-window parameters with hints and opens a view,
 * keeping its handle in ViewHandle. CloseSiApp closes that view and terminates the library. Trace
 * has an empty body, so every trace call produces no output.
 */
using System;
using static FCore.fcode.ui.SiApp;

internal static class SiAppHost
{
    public static FCore.fcode.ui.SiApp.SiResult InitResult;

    public static IntPtr WindowHandle = IntPtr.Zero;

    public static IntPtr ViewHandle = IntPtr.Zero;

    public static bool IsReady = false;

    public static bool InitializeSiApp(IntPtr windowHandle)
    {
        WindowHandle = windowHandle;
        InitResult = FCore.fcode.ui.SiApp.SiInitialize();
        // Any nonzero result is a failure and returns before any window work, though WindowHandle
        // has already been stored.
        if (InitResult != 0)
        {
            return false;
        }
        Trace(ResourceStrings.GetString(1582500684), InitResult.ToString());
        FCore.fcode.ui.SiApp.SiOpenWinParams options = new FCore.fcode.ui.SiApp.SiOpenWinParams();
        FCore.fcode.ui.SiApp.SiOpenWinInitEx(options, WindowHandle);
        // A zero pointer in the options after the init-ex call is treated as failed setup, logged
        // and reported as false.
        if (options.dje_zQ2MGZBBR_ejd == IntPtr.Zero)
        {
            AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.mac() + ResourceStrings.GetString(1582500729));
            return false;
        }
        Trace(ResourceStrings.GetString(1582500710), options.dje_zQ2MGZBBR_ejd.ToString() + ResourceStrings.GetString(1582500620));
        FCore.fcode.ui.SiApp.SiOpenWinAddHintBoolEnum(options, FCore.fcode.ui.SiApp.SiHintType.dje_zW690KNOKX0JA48_ejd, 1);
        FCore.fcode.ui.SiApp.SiOpenWinAddHintStringEnum(options, FCore.fcode.ui.SiApp.SiHintType.dje_zS9FKH1NAJBAUS4_ejd, ResourceStrings.GetString(1582500666));
        FCore.fcode.ui.SiApp.SiOpenWinAddHintStringEnum(options, FCore.fcode.ui.SiApp.SiHintType.dje_z111XN6VVL_ejd, ResourceStrings.GetString(1582500649));
        ViewHandle = FCore.fcode.ui.SiApp.SiOpenEx(ThemeConfig.GetWhiteLabel().ToString(), -1, IntPtr.Zero, 1, options);
        if (ViewHandle == IntPtr.Zero)
        {
            AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.mac() + ResourceStrings.GetString(1582500829));
            return false;
        }
        Trace(ResourceStrings.GetString(1582500852), ViewHandle.ToString() + ResourceStrings.GetString(1582500843));
        // Always true at this point, since the zero case returned above.
        return ViewHandle != IntPtr.Zero;
    }

    public static void CloseSiApp()
    {
        // Termination is tied to an open view: if opening failed, SiTerminate is not called even
        // when initialization succeeded.
        if (ViewHandle != IntPtr.Zero)
        {
            FCore.fcode.ui.SiApp.SiResult closeResult = FCore.fcode.ui.SiApp.SiClose(ViewHandle);
            Trace(ResourceStrings.GetString(1582500753), closeResult.ToString());
            int terminateResult = FCore.fcode.ui.SiApp.SiTerminate();
            Trace(ResourceStrings.GetString(1582500743), terminateResult.ToString());
        }
    }

    private static void Trace(string msg, string @param)
    {
    }
}
