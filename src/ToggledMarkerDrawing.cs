/*
 * Draws a ring with a bar: when IsHighlighted2 is false the ring is green with a plus, otherwise
 * it is dark red with a minus.
 */
using SkiaSharp;

internal sealed class ToggledMarkerDrawing : CanvasBase {
	public bool IsHighlighted2;
	public ToggledMarkerDrawing(int id) : base(id, "13_supports") {
		IsHighlighted2 = false;
	}

	protected override void DrawCanvas() {
		var color = SKColors.DarkRed;
		if (!IsHighlighted2) color = SKColors.Green;

		DrawRing(new SKPoint(0.5f, 0.5f), 0.9f, color, 1f);//Rond als plaatwerk
		if (!IsHighlighted2) {//Verticaal
			DrawLine(0.5f, 0.25f, 0.5f, 0.75f, color, 1);
		}
		//Horizontaal
		DrawLine(0.25f, 0.5f, 0.75f, 0.50f, color, 1);
	}
}
