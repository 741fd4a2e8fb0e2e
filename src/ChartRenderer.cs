/*
 * Draws a line chart of paired x/y float arrays into a new SkiaSharp bitmap, with a left and a
 * bottom axis and three numeric labels. Styles and ranges sit in private fields behind Get/Set
 * pairs, and RenderChart reads them through the getters only when it runs, so setters may be
 * called in any order and take effect on the next render. Points are scaled linearly from the
 * min/max ranges into the area inside the margin.
 */
using SkiaSharp;

internal sealed class ChartRenderer {
    /// <summary>
    /// With maxX and maxY at 256 these give the data range mapped onto the axes; values outside it
    /// are drawn past the axes, as nothing clips to the plot area.
    /// </summary>
    private float minX;
    private float minY;
    /// <summary>
    /// Both start null, so RenderChart draws nothing until both are set; element i of each array
    /// makes one point.
    /// </summary>
    private float[] xValues;
    private float[] yValues;
    private SKColor backgroundColor = SKColors.White;
    private SKColor lineColor = SKColors.Blue;
    private float lineWidth = 2f;
    private SKColor axisColor = SKColors.Gray;
    private float axisWidth = 1f;
    private float maxX = 256f;
    private float maxY = 256f;
    /// <summary>
    /// Gap between each bitmap edge and the axes; labels are placed in this band, half a margin
    /// from the top or bottom edge.
    /// </summary>
    private float margin = 20f;
    private string labelFormat = EncodedStringTable.LookupString(-2032503058);
    public SKColor GetBackgroundColor() {
        ChartRenderer self = this;
        SKColor result = self.backgroundColor;
        return result;
    }
    public void SetBackgroundColor(SKColor value) {
        backgroundColor = value;
    }
    public SKColor GetLineColor() {
        ChartRenderer self = this;
        SKColor result = self.lineColor;
        return result;
    }
    public void SetLineColor(SKColor value) {
        lineColor = value;
    }
    public float GetLineWidth() {
        ChartRenderer self = this;
        float result = self.lineWidth;
        return result;
    }
    public void SetLineWidth(float value) {
        lineWidth = value;
    }
    public SKColor GetAxisColor() {
        ChartRenderer self = this;
        SKColor result = self.axisColor;
        return result;
    }
    public void SetAxisColor(SKColor value) {
        axisColor = value;
    }
    public float GetAxisWidth() {
        ChartRenderer self = this;
        float result = self.axisWidth;
        return result;
    }
    public void SetAxisWidth(float value) {
        axisWidth = value;
    }
    public float GetMinX() {
        ChartRenderer self = this;
        float result = self.minX;
        return result;
    }
    public void SetMinX(float value) {
        minX = value;
    }
    public float GetMaxX() {
        ChartRenderer self = this;
        float result = self.maxX;
        return result;
    }
    public void SetMaxX(float value) {
        maxX = value;
    }
    public float GetMinY() {
        ChartRenderer self = this;
        float result = self.minY;
        return result;
    }
    public void SetMinY(float value) {
        minY = value;
    }
    public float GetMaxY() {
        ChartRenderer self = this;
        float result = self.maxY;
        return result;
    }
    public void SetMaxY(float value) {
        maxY = value;
    }
    public float[] GetXValues() {
        ChartRenderer self = this;
        float[] result = self.xValues;
        return result;
    }
    public void SetXValues(float[] value) {
        xValues = value;
    }
    public float[] GetYValues() {
        ChartRenderer self = this;
        float[] result = self.yValues;
        return result;
    }
    public void SetYValues(float[] value) {
        yValues = value;
    }
    public float GetMargin() {
        ChartRenderer self = this;
        float result = self.margin;
        return result;
    }
    public void SetMargin(float value) {
        margin = value;
    }
    public string GetLabelFormat() {
        ChartRenderer self = this;
        string result = self.labelFormat;
        return result;
    }
    public void SetLabelFormat(string value) {
        labelFormat = value;
    }
    /// <summary>
    /// Returns a new bitmap the caller owns; on each early exit nothing is drawn on it, not even
    /// the background.
    /// </summary>
    public SKBitmap RenderChart(int width, int height) {
        SKBitmap bitmap = new SKBitmap(width, height);
        if (height < GetMargin() || width < GetMargin()) {
            return bitmap;
        }
        if (GetXValues() == null || GetYValues() == null) {
            return bitmap;
        }
        if (GetXValues().Length != GetYValues().Length) {
            return bitmap;
        }
        using (SKCanvas canvas = new SKCanvas(bitmap)) {
            canvas.Clear(GetBackgroundColor());
            using (SKPaint paint = new SKPaint()) {
                paint.Color = GetAxisColor();
                paint.StrokeWidth = GetAxisWidth();
                paint.IsAntialias = true;
                // The two axes meet at (margin, height - margin), which is where the point (minX,
                // minY) lands.
                canvas.DrawLine(new SKPoint(GetMargin(), GetMargin()), new SKPoint(GetMargin(), height - GetMargin()), paint);
                canvas.DrawLine(new SKPoint(width - GetMargin(), height - GetMargin()), new SKPoint(GetMargin(), height - GetMargin()), paint);
                float halfMargin = GetMargin() / 2f;
                string originLabel = string.Concat(GetMinX().ToString(GetLabelFormat()), EncodedStringTable.LookupString(-2032512806), GetMinY().ToString(GetLabelFormat()));
                DrawingHelpers.DrawCenteredLabel(canvas, paint, new SKPoint(GetMargin(), height - halfMargin), originLabel);
                DrawingHelpers.DrawCenteredLabel(canvas, paint, new SKPoint(width - GetMargin(), height - halfMargin), GetMaxX().ToString(GetLabelFormat()));
                DrawingHelpers.DrawCenteredLabel(canvas, paint, new SKPoint(GetMargin(), halfMargin), GetMaxY().ToString(GetLabelFormat()));
                paint.StrokeWidth = GetLineWidth();
                paint.Color = GetLineColor();
                float plotWidth = width - 2f * GetMargin(), plotHeight = height - 2f * GetMargin();
                // One segment per consecutive pair in array order, so n points give n - 1 segments
                // and fewer than two points draw nothing; x values are not sorted first.
                for (int i = 0; i < GetXValues().Length - 1; i++) {
                    int next = i + 1;
                    // Maps [minX, maxX] onto [margin, width - margin]: with the defaults, width
                    // 296 and margin 20, plotWidth is 256 and x = 128 gives 20 + 256 * 128 / 256 =
                    // 148.
                    float x1 = GetMargin() + plotWidth * (GetXValues()[i] - GetMinX()) / (GetMaxX() - GetMinX()), x2 = GetMargin() + plotWidth * (GetXValues()[next] - GetMinX()) / (GetMaxX() - GetMinX());
                    // Measured up from the bottom axis because bitmap y grows downward: with
                    // height 296 and margin 20, y = 64 gives 296 - 20 - 64 = 212, and y = maxY
                    // reaches the top axis at 20.
                    float y1 = height - GetMargin() - plotHeight * (GetYValues()[i] - GetMinY()) / (GetMaxY() - GetMinY());
                    float y2 = height - GetMargin() - plotHeight * (GetYValues()[next] - GetMinY()) / (GetMaxY() - GetMinY());
                    canvas.DrawLine(new SKPoint(x1, y1), new SKPoint(x2, y2), paint);
                }
            }
        }
        return bitmap;
    }
}
