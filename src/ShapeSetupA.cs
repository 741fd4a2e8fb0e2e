/// <summary>
/// Draws an icon in unit coordinates: two uprights at x 0.2 and 0.8 crossed by diagonals, a width-3
/// accent baseline at 0.95, and a rectangle band across the top fifth.
/// </summary>
sealed class ShapeSetupA : IconDrawer
{
    protected  override void OnPaintContent()
    {
        DrawLine(0.2f, 0.2f, 0.2f, 1, ColorPalette.GetLineColor(), 2);
        DrawLine(0.8f, 0.2f, 0.8f, 1, ColorPalette.GetLineColor(), 2);
        DrawLine(0.2f, 0.2f, 0.8f, 0.9f, ColorPalette.GetLineColor(), 2);
        DrawLine(0.8f, 0.2f, 0.2f, 0.9f, ColorPalette.GetLineColor(), 2);

        DrawLine(0, 0.95f, 1f, 0.95f, ColorPalette.GetAccentColor(), 3);

        
        DrawRectangle(0, 0,1f,0.2f, ColorPalette.GetStrokePaint(),false, 1f);
    }
}
