using System.Windows.Forms;

/// <summary>
/// The main window the dialog factory makes (DefaultFactory.CreateTimer), and the map from the
/// view's cursor shapes to window cursors.
/// </summary>
internal sealed class CursorFactory : MainForm
{
    public static Cursor fte(CursorShape shape)
    {
        string name = shape.ToString();
        if (name.Contains("Hand") || name.Contains("Grab") || name.Contains("Move"))
            return Cursors.Hand;
        if (name.Contains("Cross") || name.Contains("Pick"))
            return Cursors.Cross;
        if (name.Contains("Wait") || name.Contains("Busy"))
            return Cursors.WaitCursor;
        if (name.Contains("Size") || name.Contains("Resize"))
            return Cursors.SizeAll;
        if (name.Contains("Text") || name.Contains("IBeam"))
            return Cursors.IBeam;
        if (name.Contains("No"))
            return Cursors.No;
        return Cursors.Default;
    }
}
