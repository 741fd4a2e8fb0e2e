/// <summary>
/// Draws a single tick through DrawTick with offsets -0.2 and -0.2.
/// </summary>
internal sealed class ShiftIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawTick(-0.2f, -0.2f);
    }
}
