/*
 * Draws an icon on a unit canvas: an accent-filled dot and a foreground arc, with a red cross at
 * upper right.
 */
using SkiaSharp;


internal sealed class MeshCheckSettings : CanvasBase {
	protected override void DrawCanvas() {
		DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ThemeConfig.GetAccentFillColor(), false);
		DrawArc(ForegroundColor(), 0.05f, 0.05f, 0.9f, 0.9f, 110f, 320f, OutlineStrokeWidth);
		// Wide inverse-colour strokes go under the thinner red ones and outline them.
		DrawLine((0.75f), (0f + 0f), (0.75f), (0.5f), InverseColor(), 5);
		DrawLine((0.5f), (0f + 0.25f), (1.0f), (0.25f), InverseColor(), 5);
		DrawLine((0.75f), (0f + 0f), (0.75f), (0.5f), SKColors.Red, (3f));
		DrawLine((0.5f), (0f + 0.25f), (1.0f), (0.25f), SKColors.Red, (3f));
	}
}
