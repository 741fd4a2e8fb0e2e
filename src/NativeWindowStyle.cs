/*
 * Edits the extended style flags of a control's native window by read-modify-write. Each method
 * sends one message to read the current ListViewExtendedStyles, changes them, and sends a second
 * message to write the whole set back, so flags it does not touch are kept.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

public sealed class NativeWindowStyle
{
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    private static extern int SendMessage(nint hWnd, int msg, int wParam, int lParam);

    public static void AddStyleFlags(Control control, ListViewExtendedStyles flags)
    {
        ListViewExtendedStyles num = (ListViewExtendedStyles)SendMessage(control.Handle, 4151, 0, 0);
        num |= flags;
        SendMessage(control.Handle, 4150, 0, (int)num);
    }

    public static void SetFlagsPreset(Control control)
    {
        ListViewExtendedStyles num = (ListViewExtendedStyles)SendMessage(control.Handle, 4151, 0, 0);
        num |= ListViewExtendedStyles.DoubleBuffer | ListViewExtendedStyles.BorderSelect;
        SendMessage(control.Handle, 4150, 0, (int)num);
    }

    public static void ClearFlagsPreset(Control control)
    {
        ListViewExtendedStyles num = (ListViewExtendedStyles)SendMessage(control.Handle, 4151, 0, 0);
        // Inverting only the bits already in num is the same as clearing the flag outright; a flag
        // that is not set stays unset.
        num &= ~(num & ListViewExtendedStyles.DoubleBuffer);
        num &= ~(num & ListViewExtendedStyles.BorderSelect);
        SendMessage(control.Handle, 4150, 0, (int)num);
    }
}
