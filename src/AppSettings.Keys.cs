/// <summary>The modifier keys as the main window last saw them (set on each key down and up).</summary>
internal static partial class AppSettings
{
    private static bool controlDown;

    private static bool altDown;

    private static bool shiftDown;

    public static bool IsControlDown() => controlDown;

    public static bool IsAltDown() => altDown;

    public static bool IsShiftDown() => shiftDown;

    public static void vne(bool down) => controlDown = down;

    public static void vnc(bool down) => altDown = down;

    public static void vng(bool down) => shiftDown = down;
}
