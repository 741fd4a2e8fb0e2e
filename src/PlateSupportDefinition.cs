/// <summary>
/// Paints a filled rectangle, traces its edges from (0.1, 0.1) to (0.8, 0.7) with four dashed lines
/// in the contrast color, then adds a tick at the origin.
/// </summary>
internal sealed class PlateSupportDefinition : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawRectangle(0.1f, 0.1f, 0.7f, 0.6f, ColorPalette.GetFillColor(),
			false, (Single)1.0);

		DrawDashedLine(0.1f, 0.1f, 0.8f, 0.1f, GetContrastColor(), this.OutlineWidth);
		DrawDashedLine(0.1f, 0.1f, 0.1f, 0.7f, GetContrastColor(), this.OutlineWidth);
		DrawDashedLine(0.8f, 0.1f, 0.8f, 0.7f, GetContrastColor(), this.OutlineWidth);
		DrawDashedLine(0.1f, 0.7f, 0.8f, 0.7f, GetContrastColor(), this.OutlineWidth);

		this.DrawTick(0f, 0f);
	}
}
