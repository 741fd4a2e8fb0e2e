using System.Windows.Forms;

/// <summary>
/// The mouse cursors of the 3D view for each cursor shape.
/// </summary>
internal sealed class CursorFactory : MainForm
{
    /// <summary>The cursor for the shape; Custom and unknown shapes give the default cursor.</summary>
    public static Cursor GetCursorFor(CursorShape shape)
    {
        switch (shape)
        {
            case CursorShape.Arrow:
                return Cursors.Arrow;
            case CursorShape.Hand:
                return Cursors.Hand;
            case CursorShape.Pan:
                return Cursors.SizeAll;
            case CursorShape.Move:
                return Cursors.SizeAll;
            case CursorShape.Rotate:
                return Cursors.Cross;
            case CursorShape.ZoomIn:
            case CursorShape.ZoomOut:
                return Cursors.SizeNS;
            case CursorShape.Wait:
                return Cursors.WaitCursor;
            case CursorShape.Creation:
                return Cursors.Cross;
            default:
                return Cursors.Default;
        }
    }
}
