/*
 * Renders a mesh once with a temporary transform, line scale and colour, then puts the mesh back.
 * Apply runs beginPainting, the mesh's Render call and endPainting in that order. beginPainting
 * saves the colour and highlight state that endPainting restores, so the two must stay paired
 * around the render.
 */
#pragma warning disable
using SkiaSharp;

internal sealed class LineStyleApplier {
    public Mesh target;
    public SKColor color;
    public float lineWidth;
    public Matrix4 lineStyle;
    public Matrix4 alternateLineStyle;
    private bool hasLineStyle;
    private SKColor oldColor;
    private bool wasHighlighted;
    public LineStyleApplier(Mesh target, Matrix4? lineStyle = null, SKColor? color = null, float lineWidth = 0.5f) {
        this.target = target;
        if (lineStyle.HasValue) {
            this.lineStyle = lineStyle.Value;
            this.alternateLineStyle = lineStyle.Value.GetInverse();
            this.hasLineStyle = true;
        }
        else {
            // hasLineStyle stays false on this path, so this placeholder matrix is never applied.
            this.lineStyle = Matrix4.None2;
        }
        if (color.HasValue) {
            this.color = color.Value;
        }
        else {
            this.color = SKColors.Gray;
        }
        this.lineWidth = lineWidth;
    }
    public void Apply() {
        beginPainting();
        this.target.Render(default(SliceHeader?), null);
        endPainting();
    }
    private void beginPainting() {
        this.oldColor = this.target.GetColor();
        this.wasHighlighted = this.target.IsHighlighted();
        // Highlight is switched off for the render and switched back on afterwards only if it was
        // on before.
        if (this.wasHighlighted) {
            this.target.Unhighlight();
        }
        if (this.hasLineStyle) {
            // A mirroring matrix reverses triangle winding, so front faces are set to clockwise
            // for the render and back to counter-clockwise after it.
            if (GeometryExtensions.IsMirrored(this.lineStyle)) {
                AppHost.GetGlDrawSink().SetFrontFaceDirection(FrontFaceDirection.Cw);
            }
            this.target.ApplyMatrix(this.lineStyle);
        }
        this.target.ApplyScale(this.lineWidth);
        this.target.SetColorSafe(this.color);
    }
    private void endPainting() {
        if (this.hasLineStyle) {
            if (GeometryExtensions.IsMirrored(this.lineStyle)) {
                AppHost.GetGlDrawSink().SetFrontFaceDirection(FrontFaceDirection.Ccw);
            }
            // Applies GetInverse() of the style, the same value that is kept in alternateLineStyle.
            this.target.ApplyMatrix(this.lineStyle.GetInverse());
        }
        // Scale goes back to 1, not to a value saved before painting.
        this.target.ApplyScale(1f);
        this.target.SetColorSafe(this.oldColor);
        if (this.wasHighlighted) {
            this.target.Highlight();
        }
    }
}
