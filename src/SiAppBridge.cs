/*
 * Static bridge that initializes the SiApp library, opens an embedded SiApp window owned by a
 * given window, and later closes and terminates it. State is kept in static fields shared by all
 * callers: the last initialization result and the owner and view handles. Call InitializeSiApp
 * first; CloseSiApp acts only when a view handle was obtained.
 */
using System;
using FCore.fcode.ui;

internal static class SiAppBridge
{
    public static SiApp.SiResult lastResult;
    public static IntPtr ownerWindow = IntPtr.Zero;
    public static IntPtr viewHandle = IntPtr.Zero;
    public static bool isInitialized = false;

    public static bool InitializeSiApp(IntPtr windowHandle)
    {
        ownerWindow = windowHandle;
        lastResult = SiApp.SiInitialize();
        // lastResult keeps the failure code so callers can inspect why initialization stopped.
        if (lastResult != SiApp.SiResult.Success)
        {
            return false;
        }
        Log(EncodedStringTable.LookupString(-2032512969), lastResult.ToString());
        SiApp.SiOpenWinParams openParams = new SiApp.SiOpenWinParams();
        SiApp.SiOpenWinInitEx(openParams, ownerWindow);
        // SiOpenWinInitEx fills WindowHandle in openParams; zero means the parameters could not be
        // prepared.
        if (openParams.WindowHandle == IntPtr.Zero)
        {
            AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText159() + EncodedStringTable.LookupString(-2032513022));
            return false;
        }
        Log(EncodedStringTable.LookupString(-2032512919), openParams.WindowHandle.ToString() + EncodedStringTable.LookupString(-2032512905));
        // The hints must be added to openParams before SiOpenEx reads them.
        SiApp.SiOpenWinAddHintBoolEnum(openParams, SiApp.SiHintType.Embedded, 1);
        SiApp.SiOpenWinAddHintStringEnum(openParams, SiApp.SiHintType.WindowTitle, EncodedStringTable.LookupString(-2032512931));
        SiApp.SiOpenWinAddHintStringEnum(openParams, SiApp.SiHintType.WindowClass, EncodedStringTable.LookupString(-2032512942));
        viewHandle = SiApp.SiOpenEx(ColorPalette.GetDownloadFolder().ToString(), -1, IntPtr.Zero, 1, openParams);
        if (viewHandle == IntPtr.Zero)
        {
            AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText159() + EncodedStringTable.LookupString(-2032512858));
            return false;
        }
        Log(EncodedStringTable.LookupString(-2032512865), viewHandle.ToString() + EncodedStringTable.LookupString(-2032512788));
        return viewHandle != IntPtr.Zero;
    }

    public static void CloseSiApp()
    {
        if (viewHandle != IntPtr.Zero)
        {
            // The view is closed before SiTerminate so the library is shut down only after its
            // window is gone.
            SiApp.SiResult result = SiApp.SiClose(viewHandle);
            Log(EncodedStringTable.LookupString(-2032512774), result.ToString());
            int code = SiApp.SiTerminate();
            Log(EncodedStringTable.LookupString(-2032512824), code.ToString());
        }
    }

    /// <summary>
    /// The body is empty, so the label and value strings built at each call site are discarded.
    /// </summary>
    private static void Log(string label, string value)
    {
    }
}
