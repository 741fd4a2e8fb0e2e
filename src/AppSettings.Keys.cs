/// <summary>The modifier keys as the main window last saw them (set on each key down and up).</summary>
internal static partial class AppSettings
{
    private static bool altDown;

    // Ctrl and Shift are held in shadowEnabled and axesVisible, which the view (pan, wheel), the gumball and the tree read.
    public static bool IsControlDown() => GetShadowEnabled();

    public static bool IsAltDown() => altDown;

    public static bool IsShiftDown() => GetAxesVisible();

    public static void SetControlDown(bool down) => SetShadowEnabled(down);

    public static void SetAltDown(bool down) => altDown = down;

    public static void SetShiftDown(bool down) => SetAxesVisible(down);
}
