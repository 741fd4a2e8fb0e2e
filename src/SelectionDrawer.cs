using SkiaSharp;

internal sealed class SelectionDrawer : CanvasBase
{
	protected override void __n48766b38cd5f3c43dec8519c()
	{
		Canvas.Clear(InverseColor());
		DrawLine(0.2f, 0.2f, 0.2f, 0.8f, SKColors.Purple, 2);
		DrawLine(0.8f, 0.8f, 0.2f, 0.8f, SKColors.Purple, 2);
	}
}
