/// <summary>
/// Message published while the mouse moves over the 3D view without a button down: the button
/// state, the mouse position (x, y from the top, and y from the bottom of the view) and the view
/// ray under the mouse.
/// </summary>
internal sealed class UpdateArgs : ObjectBase
{
    private readonly MouseButtonKind button;
    private readonly int x;
    private readonly int y;
    private readonly int flippedY;

    public UpdateArgs(MouseButtonKind button, int x, int y, int flippedY, InverseRay ray)
    {
        this.button = button;
        this.x = x;
        this.y = y;
        this.flippedY = flippedY;
        Ray = ray;
    }

    /// <summary>The view ray under the mouse.</summary>
    public InverseRay Ray { get; }

    public MouseButtonKind GetButton() => button;

    public int GetX() => x;

    public int GetY() => y;

    /// <summary>The y position counted from the bottom of the view.</summary>
    public int GetScreenY() => flippedY;

    public int GetRowIndex() => x;

    public int GetColumnIndex() => y;

    public int GetLevel() => flippedY;
}
