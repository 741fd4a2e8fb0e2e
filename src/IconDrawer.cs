/*
 * Draws square icons into an in-memory SkiaSharp bitmap and can append them to a log file as
 * Base64 PNG text. A derived drawer overrides OnPaintContent, and Render calls it once on a
 * freshly cleared transparent bitmap. Inside that override, the protected helpers draw lines,
 * polygons, dots, arcs, ovals and text. Their coordinates are fractions of the icon side, and they
 * scale them by the shared size field. Stroke widths are mostly multiples of unit, which is 5% of
 * the side. Colours switch between a light and a dark set according to ColorPalette.UseDarkMode,
 * and most fills go through one diagonal gradient shader.
 */
using System;
using System.IO;
using System.Linq;
using static DrawingHelpers;
using SkiaSharp;
using static ColorPalette;

class IconDrawer {

    public string Label;

    /// <summary>
    /// Side length in pixels of the square bitmap. Every helper multiplies its fractional
    /// coordinates by it, so 0.5 lands on the middle of the icon.
    /// </summary>
    private int size;

    /// <summary>
    /// Stroke-width unit, 5% of the side. For a 32-pixel icon it is 1.6, so a helper called with
    /// width 2 strokes 3.2 pixels.
    /// </summary>
    private float unit;

    public SKBitmap Bitmap;

    /// <summary>
    /// Points at the canvas only while Render runs OnPaintContent. The canvas is disposed when
    /// Render returns, so the drawing helpers must not be called after that.
    /// </summary>
    protected SKCanvas Canvas;

    public bool IsActive;

    protected string primaryText = EncodedStringTable.LookupString(-2032477432);

    protected string secondaryText = EncodedStringTable.LookupString(-2032477440);

    protected bool antialias = true;

    /// <summary>
    /// Stroke width in raw pixels, not multiplied by unit. It is used by dot outlines, DrawAsterisk
    /// and polygon outlines, so these stay the same thickness at every icon size.
    /// </summary>
    protected float OutlineWidth = 0.5f;

    public IconDrawer(int size, string label) {
        // OnPaintContent of a derived class runs inside this base constructor. It therefore sees
        // that class's field initializers, but not anything set by the body of the derived
        // constructor.
        Render(size, label);
    }

    /// <summary>
    /// For drawers without a constructor of their own: Create makes them and then draws them with
    /// Render.
    /// </summary>
    protected IconDrawer() {
    }

    /// <summary>
    /// Makes the drawer of the given type at the given size: through its (int size) constructor
    /// when it has one, otherwise through its parameterless constructor followed by Render, with
    /// an empty label. Gives null for a type that is not an IconDrawer.
    /// </summary>
    public static IconDrawer Create(Type type, int size) {
        // Abstract types are rejected here as well, because Activator cannot instantiate them.
        if (type == null || !typeof(IconDrawer).IsAssignableFrom(type) || type.IsAbstract) {
            return null;
        }
        // GetConstructor with a type array finds only public instance constructors, so a
        // non-public (int) constructor falls through to the parameterless path.
        if (type.GetConstructor(new[] { typeof(int) }) != null) {
            return (IconDrawer)Activator.CreateInstance(type, size);
        }
        // Passing true lets Activator use a non-public parameterless constructor, such as the
        // protected one above. If the type has no parameterless constructor, this call throws
        // instead of returning null.
        IconDrawer drawer = (IconDrawer)Activator.CreateInstance(type, true);
        drawer.Render(size, string.Empty);
        return drawer;
    }

    protected void Render(int size, string label) {
        Label = label;

        this.size = size;

        // size and unit must be set before OnPaintContent runs, because every helper reads them.
        this.unit = 0.05f * (float)size;

        this.Bitmap = new SKBitmap(size, size);

        // The canvas is stored in the Canvas field so the helpers can reach it, and the using
        // block disposes it once painting ends.
        using (SKCanvas canvas = this.Canvas = new SKCanvas(this.Bitmap)) {

            // Starts from full transparency, so any area the derived drawer leaves untouched stays
            // see-through in the icon.
            this.Canvas.Clear(SKColors.Transparent);

            this.OnPaintContent();
        }
    }

    private SKColor GetOutlineColor() {

        return this.GetContrastColor();
    }

    private bool IsDarkMode() {

        return ColorPalette.UseDarkMode;
    }

    protected SKColor GetContrastColor() {

        if (this.IsDarkMode()) {

            return SKColors.White;
        }
        return SKColors.Black;
    }

    protected SKColor GetInverseContrastColor() {

        if (this.IsDarkMode()) {

            return SKColors.Black;
        }
        return SKColors.White;
    }

    protected SKColor GetBaseColor() {

        // The complementary colour is always computed, and dark mode then replaces it with gray.
        SKColor color = ComplementaryHsv(ColorPalette.GetStrokePaint());

        if (this.IsDarkMode()) {

            color = SKColors.Gray;
        }
        return color;
    }

    protected SKColor GetAccentColor() {

        if (this.IsDarkMode()) {

            return ColorPalette.GetStrokePaint();
        }
        return SKColors.Gold;
    }

    protected SKColor GetShadeColor() {

        if (this.IsDarkMode()) {

            // In dark mode the shade is the stroke colour with its channels offset by -30 through
            // OffsetChannels. In light mode it is a fixed goldenrod.
            return OffsetChannels(ColorPalette.GetStrokePaint(), -30);
        }
        return SKColors.Goldenrod;
    }

    protected SKColor GetPrimaryColor() {

        if (this.IsDarkMode()) {

            return ColorPalette.GetStrokePaint();
        }
        return SKColors.DarkBlue;
    }

    /// <summary>
    /// Empty by default, so a drawer that does not override it yields a fully transparent bitmap.
    /// </summary>
    protected virtual void OnPaintContent() {
    }

    public void SaveBitmapLog() {

        // FileMode.Append creates the log file in the application base directory if it is missing,
        // and each call adds a new entry after the previous ones.
        using (System.IO.FileStream file = new FileStream(AppDomain.CurrentDomain.BaseDirectory + EncodedStringTable.LookupString(-2032477416), FileMode.Append)) {

            SKBitmap bitmap = this.Bitmap;

            using (MemoryStream stream = new MemoryStream()) {

                // PNG is lossless, so the logged image holds exactly the bitmap's pixels.
                bitmap.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
                string base64 = Convert.ToBase64String(stream.ToArray());

                using (StreamWriter writer = new StreamWriter(file)) {

                    writer.WriteLine(string.Empty);
                    // GetType returns the runtime type even through base, so each entry is headed
                    // by the concrete drawer's class name.
                    writer.WriteLine(base.GetType().Name);
                    // The Base64 text sits between two looked-up strings, on one line after the
                    // blank line and the type name.
                    writer.WriteLine(EncodedStringTable.LookupString(-2032477336) + base64 + EncodedStringTable.LookupString(-2032477376));
                }
            }
        }
    }

    private SKShader CreateGradientShader(SKColor color) {

        // Integer division is applied before the cast, so for a 32-pixel icon the gradient runs
        // from (-16, 16) to (16, -16). With repeat tiling, the pattern continues beyond that span
        // across the whole bitmap.
        float left = (float)(-this.size / 2);

        float top = (float)(this.size / 2);

        SKRect rect = new SKRect(left, top, (float)(this.size / 2), (float)(-this.size / 2));

        // The colour fades from the given colour to its Brighten(50) version. Any paint that gets
        // this shader shows the gradient rather than a flat fill.
        return SKShader.CreateLinearGradient(new SKPoint(rect.Left, rect.Top), new SKPoint(rect.Right, rect.Bottom), new SKColor[2] {
            color,
            color.Brighten(50)
        }, new float[2] {
            0f,
            1f
        }, SKShaderTileMode.Repeat);
    }

    protected void DrawBitmap(SKBitmap bitmap) {

        using (SKPaint paint = new SKPaint { IsAntialias = true }) {

            // Stretches the given bitmap over this icon's full bounds, whatever its own
            // dimensions.
            this.Canvas.DrawBitmap(bitmap, new SKRect(0f, 0f, (float)this.Bitmap.Width, (float)this.Bitmap.Height), paint);
        }
    }

    /// <summary>
    /// Offsets are fractions of the side and are added to every point.
    /// </summary>
    protected void DrawTick(float offsetX, float offsetY) {

        SKPoint[] points = new SKPoint[3] {
            new SKPoint(0.4f + offsetX, 0.4f + offsetY),
            new SKPoint(0.9f + offsetX, 0.6f + offsetY),
            new SKPoint(0.6f + offsetX, 0.9f + offsetY)
        };

        // The black line is drawn first and wider (3 units) so that the later white line (2 units)
        // leaves a black border along it. With zero offsets the line reaches the bottom-right
        // corner.
        this.DrawLine(0.7f + offsetX, 0.7f + offsetY, 1f + offsetX, 1f + offsetY, SKColors.Black, 3f);

        // The polygon sits between the two lines, so the white line is drawn over its corner.
        this.DrawPolygon(points, SKColors.White, true, EncodedStringTable.LookupString(-2032477356), 1f);

        this.DrawLine(0.7f + offsetX, 0.7f + offsetY, 0.95f + offsetX, 0.95f + offsetY, SKColors.White, 2f);
    }

    protected void DrawPlus(float x, float y, SKColor color, float width) {

        // Each arm reaches 0.25 of the side from the centre, so the cross spans half the icon.
        // DrawLine turns width into units.
        float half = 0.5f / 2f;

        this.DrawLine(x, y - half, x, y + half, color, width);

        this.DrawLine(x - half, y, x + half, y, color, width);
    }

    protected void DrawChevrons() {

        SKPoint[] tip = new SKPoint[3] {
            new SKPoint(0f, 1f),
            new SKPoint(0.05f, 0.75f),
            new SKPoint(0.25f, 0.95f)
        };

        SKPoint[] body = new SKPoint[4] {
            new SKPoint(0.15f, 0.65f),
            new SKPoint(0.35f, 0.85f),
            new SKPoint(0.95f, 0.25f),
            new SKPoint(0.75f, 0.05f)
        };

        SKPoint[] first = tip;
        // Both shapes use the contrast colour, but DrawPolygon fills them through the gradient
        // shader.
        this.DrawPolygon(first, this.GetContrastColor(), outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);

        SKPoint[] second = body;
        this.DrawPolygon(second, this.GetContrastColor(), outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);
    }

    /// <summary>
    /// SKPoint is a struct passed by value, so scaling center here leaves the caller's point
    /// unchanged.
    /// </summary>
    protected void DrawDot(SKPoint center, float diameter, SKColor color, bool outlined) {

        diameter *= (float)this.size;

        center.X *= (float)this.size;

        center.Y *= (float)this.size;

        using (SKPaint fill = new SKPaint()) {

            fill.Style = SKPaintStyle.Fill;

            fill.Color = color;

            fill.IsAntialias = this.antialias;

            // A transparent colour uses Src blending so the circle erases what lies beneath it
            // instead of blending over it and leaving it visible.
            if (color == SKColors.Transparent) {

                fill.BlendMode = SKBlendMode.Src;
            }
            else {

                fill.Shader = this.CreateGradientShader(color);
            }
            this.Canvas.DrawCircle(center, diameter / 2f, fill);
        }

        // The outline is optional, uses the contrast colour, and is OutlineWidth pixels thick
        // regardless of icon size.
        if (!outlined) {

            return;
        }
        using (SKPaint outline = new SKPaint()) {

            outline.Style = SKPaintStyle.Stroke;

            outline.Color = this.GetOutlineColor();

            outline.StrokeWidth = this.OutlineWidth;

            outline.IsAntialias = this.antialias;

            this.Canvas.DrawCircle(center, diameter / 2f, outline);
        }
    }

    /// <summary>
    /// Draws only the circle's outline. Diameter is a fraction of the side, and width is in units.
    /// </summary>
    protected void DrawRing(SKPoint center, float diameter, SKColor color, float width) {

        diameter *= (float)this.size;

        center.X *= (float)this.size;

        center.Y *= (float)this.size;

        using SKPaint paint = new SKPaint {
            Style = SKPaintStyle.Stroke,
            Color = color,
            StrokeWidth = this.unit * width,
            IsAntialias = this.antialias
        };

        this.Canvas.DrawCircle(center, diameter / 2f, paint);
    }

    protected void DrawArrow(SKColor color, SKColor dotColor, SKPoint start, SKPoint end, float startWidth, float endWidth) {

        SKPoint startPixel = new SKPoint(start.X * (float)this.size, start.Y * (float)this.size);

        SKPoint endPixel = new SKPoint(end.X * (float)this.size, end.Y * (float)this.size);

        startWidth *= (float)this.size;

        endWidth *= (float)this.size;

        // The angle is the negated atan2 of the x and y differences. Rotating the half-width
        // vectors (±w/2, 0) by it turns them into the offsets from each end that form the sides of
        // the shaft.
        float angleInRadians = 0f - (float)Math.Atan2(endPixel.X - startPixel.X, endPixel.Y - startPixel.Y);

        Quaternion rotation = Quaternion.CreateFromAxisAngle(Vector33.UnitZ, angleInRadians);

        Vector2 startLeft = Vector2.Transform(new Vector2((0f - startWidth) / 2f, 0f), rotation);

        Vector2 startRight = Vector2.Transform(new Vector2(startWidth / 2f, 0f), rotation);

        Vector2 endRight = Vector2.Transform(new Vector2(endWidth / 2f, 0f), rotation);

        Vector2 endLeft = Vector2.Transform(new Vector2((0f - endWidth) / 2f, 0f), rotation);

        // These four corners, taken in order, trace a quadrilateral that can taper from startWidth
        // to endWidth.
        SKPoint point = new SKPoint {

            X = startPixel.X + startLeft.X,
            Y = startPixel.Y + startLeft.Y
        };

        SKPoint point2 = new SKPoint {

            X = startPixel.X + startRight.X,
            Y = startPixel.Y + startRight.Y
        };

        SKPoint point3 = new SKPoint {

            X = endPixel.X + endRight.X,
            Y = endPixel.Y + endRight.Y
        };

        SKPoint point4 = new SKPoint {

            X = endPixel.X + endLeft.X,
            Y = endPixel.Y + endLeft.Y
        };

        SKPoint[] outline = new SKPoint[4] {
            point,
            point2,
            point3,
            point4
        };

        float shift = 0.03f;

        // The dot centres are computed from the unscaled endpoints shifted 0.03 up and left,
        // because DrawDot scales them itself.
        SKPoint startDot = new SKPoint(start.X - shift, start.Y - shift);

        SKPoint endDot = new SKPoint(end.X - shift, end.Y - shift);

        // The widths were already scaled to pixels, so they are divided back to fractions for
        // DrawDot. The dots are drawn before the shaft, so the shaft covers them where they
        // overlap.
        DrawDot(startDot, startWidth / (float)this.size, dotColor, false);

        DrawDot(endDot, endWidth / (float)this.size, dotColor, false);

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Fill;

        paint.Color = color;

        paint.IsAntialias = this.antialias;

        using SKPath path = new SKPath();

        path.AddPoly(outline);

        this.Canvas.DrawPath(path, paint);
    }

    protected void DrawAsterisk(SKPoint center, float diameter, SKColor color) {

        diameter *= (float)this.size;

        center.X *= (float)this.size;

        center.Y *= (float)this.size;

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Stroke;

        paint.Color = color;

        paint.StrokeWidth = this.OutlineWidth;

        paint.IsAntialias = this.antialias;

        this.Canvas.DrawCircle(center, diameter / 2f, paint);

        // For a diameter of 0.5 on a 40-pixel icon the radius is 10, inner is 3.3 and outer is
        // 8.9. Each line end then lies about 9.5 pixels from the centre, just inside the circle.
        float inner = 0.33f * diameter / 2f;

        float outer = 0.89f * diameter / 2f;

        // Two vertical lines at ±inner and two horizontal lines at ±inner cross inside the circle.
        this.Canvas.DrawLine(center.X + inner, center.Y - outer, center.X + inner, center.Y + outer, paint);

        this.Canvas.DrawLine(center.X - inner, center.Y - outer, center.X - inner, center.Y + outer, paint);

        this.Canvas.DrawLine(center.X + outer, center.Y + inner, center.X - outer, center.Y + inner, paint);

        this.Canvas.DrawLine(center.X + outer, center.Y - inner, center.X - outer, center.Y - inner, paint);
    }

    protected void DrawDotGrid(SKColor color, float width) {

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Stroke;

        paint.Color = color;

        paint.StrokeWidth = this.unit * width;

        paint.IsAntialias = this.antialias;

        // Nine stroked squares on a 3 by 3 grid, 0.33 apart and 0.27 wide, leaving 0.06 between
        // neighbours. The last row and column end at 0.93 of the side.
        for (int col = 0; col < 3; col++) {

            float x = col * 0.33f;

            for (int row = 0; row < 3; row++) {

                float y = row * 0.33f;

                this.Canvas.DrawRect(x * (float)this.size, y * (float)this.size, 0.27f * (float)this.size, 0.27f * (float)this.size, paint);
            }
        }
    }

    protected void DrawPolygon(SKPoint[] points, SKColor color, bool outlined, string outlineColor, float outlineWidth) {

        // Scales the caller's array in place, so each call needs a fresh array. Passing the same
        // array twice would scale it twice.
        for (int i = 0; i < points.Length; i++) {

            points[i].X *= (float)this.size;

            points[i].Y *= (float)this.size;
        }

        using (SKPaint fill = new SKPaint()) {

            fill.Style = SKPaintStyle.Fill;

            fill.Color = color;

            fill.Shader = this.CreateGradientShader(color);

            fill.IsAntialias = this.antialias;

            using SKPath path = new SKPath();

            path.AddPoly(points);

            this.Canvas.DrawPath(path, fill);
        }

        if (!outlined) {

            return;
        }
        using SKPaint outline = new SKPaint();

        outline.Style = SKPaintStyle.Stroke;

        // The outline colour string is parsed only when outlined is true. Callers that pass false
        // can give any string.
        outline.Color = DrawingHelpers.ParseColor(outlineColor.Replace(EncodedStringTable.LookupString(-2032505848), string.Empty));

        outline.IsAntialias = this.antialias;

        outline.StrokeWidth = this.OutlineWidth;

        // An outlineWidth of exactly 1 keeps OutlineWidth, and any other value is used directly in
        // pixels, not units.
        if (outlineWidth != 1f) {

            outline.StrokeWidth = outlineWidth;
        }
        using SKPath path2 = new SKPath();

        path2.AddPoly(points);

        this.Canvas.DrawPath(path2, outline);
    }

    /// <summary>
    /// Also scales the caller's array in place. Width is in units.
    /// </summary>
    protected void DrawPolyline(SKPoint[] points, SKColor color, float width) {

        for (int i = 0; i < points.Length; i++) {

            points[i].X *= (float)this.size;

            points[i].Y *= (float)this.size;
        }

        using SKPaint sKPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = color,
            IsAntialias = this.antialias,
            StrokeWidth = this.unit * width
        };

        using SKPath path = new SKPath();

        // AddPoly closes the path by default, so the last point joins back to the first.
        path.AddPoly(points);

        this.Canvas.DrawPath(path, sKPaint);
    }

    protected void DrawDottedCircle() {

        // A ring of smaller dots is drawn over this dot, then an inner dot in the inverse colour
        // is drawn over the centre.
        this.DrawDot(new SKPoint(0.3f, 0.3f), 0.4f, this.GetContrastColor(), outlined: false);

        // Dot centres step a quarter of π around a circle of radius 0.15 about (0.3, 0.3).
        for (double angle = 0.0; angle < Math.PI * 2.0; angle += Math.PI / 4.0) {

            double x = 0.15000000596046448 * Math.Cos(angle) + 0.30000001192092896;

            double y = 0.15000000596046448 * Math.Sin(angle) + 0.30000001192092896;

            this.DrawDot(new SKPoint((float)x, (float)y), 0.25f, this.GetContrastColor(), outlined: false);
        }

        this.DrawDot(new SKPoint(0.3f, 0.3f), 0.2f, this.GetInverseContrastColor(), outlined: false);
    }

    protected void DrawRectangle(float x, float y, float width, float height, SKColor color, bool stroke, float strokeWidth) {

        using SKPaint paint = new SKPaint();

        // Stroked rectangles get a unit-based width and a flat colour. Filled ones get the
        // gradient shader and ignore strokeWidth.
        if (stroke) {

            paint.Style = SKPaintStyle.Stroke;

            paint.Color = color;

            paint.StrokeWidth = this.unit * strokeWidth;

            paint.IsAntialias = this.antialias;
        }
        else {

            paint.Style = SKPaintStyle.Fill;

            paint.Color = color;

            paint.Shader = this.CreateGradientShader(color);

            paint.IsAntialias = this.antialias;
        }
        this.Canvas.DrawRect(x * (float)this.size, y * (float)this.size, width * (float)this.size, height * (float)this.size, paint);
    }

    protected void DrawRoundedRectangle(float x, float y, float width, float height, float radius, SKColor color) {

        // The rectangle spans x to x + width and y to y + height, and the corner radius is also a
        // fraction of the side.
        SKRoundRect roundRect = new SKRoundRect(new SKRect(x * (float)this.size, y * (float)this.size, this.size * (x + width), this.size * (y + height)), (float)this.size * radius);

        using SKPaint sKPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = color,
            Shader = this.CreateGradientShader(color),
            IsAntialias = this.antialias
        };

        this.Canvas.DrawRoundRect(roundRect, sKPaint);
    }

    protected void DrawHexagonFaces(SKColor topColor, SKColor leftColor, SKColor rightColor) {

        // The three quadrilaterals share the point (0.5, 0.4) and fill the icon as the top, right
        // and left faces of a block.
        SKPoint[] top = new SKPoint[4] {
            new SKPoint(0.5f, 0f),
            new SKPoint(1f, 0.2f),
            new SKPoint(0.5f, 0.4f),
            new SKPoint(0f, 0.2f)
        };

        this.DrawPolygon(top, topColor, outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);

        SKPoint[] right = new SKPoint[4] {
            new SKPoint(0.5f, 0.4f),
            new SKPoint(1f, 0.2f),
            new SKPoint(1f, 0.8f),
            new SKPoint(0.5f, 1f)
        };

        this.DrawPolygon(right, rightColor, outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);

        SKPoint[] left = new SKPoint[4] {
            new SKPoint(0.5f, 0.4f),
            new SKPoint(0f, 0.2f),
            new SKPoint(0f, 0.8f),
            new SKPoint(0.5f, 1f)
        };

        this.DrawPolygon(left, leftColor, outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);
    }

    protected void DrawCube(SKColor color, float width) {

        float lineWidth = width;

        // The cube is shrunk to 0.8 about the centre. Its corners land at x 0.1, 0.5 or 0.9, the
        // centre vertex at (0.5, 0.42), and the top and bottom at y 0.1 and 0.9.
        float scale = 0.8f;

        float centerX = 0.5f;

        float centerY = 0.5f;

        SKPoint middle = new SKPoint(centerX, centerY - 0.1f * scale);

        SKPoint topPoint = new SKPoint(centerX, centerY - 0.5f * scale);

        SKPoint bottomPoint = new SKPoint(centerX, centerY + 0.5f * scale);

        SKPoint leftTop = new SKPoint(centerX - 0.5f * scale, centerY - 0.3f * scale);

        SKPoint leftBottom = new SKPoint(centerX - 0.5f * scale, centerY + 0.3f * scale);

        SKPoint rightTop = new SKPoint(centerX + 0.5f * scale, centerY - 0.3f * scale);

        SKPoint rightBottom = new SKPoint(centerX + 0.5f * scale, centerY + 0.3f * scale);

        // The arrays hold copies of the point structs, so DrawPolyline's in-place scaling does not
        // alter the shared corner variables used by the later faces.
        SKPoint[] topFace = new SKPoint[4] {
            topPoint,
            leftTop,
            middle,
            rightTop
        };

        this.DrawPolyline(topFace, color, lineWidth);

        SKPoint[] leftFace = new SKPoint[4] {
            leftTop,
            leftBottom,
            bottomPoint,
            middle
        };

        this.DrawPolyline(leftFace, color, lineWidth);

        SKPoint[] rightFace = new SKPoint[4] {
            rightTop,
            middle,
            bottomPoint,
            rightBottom
        };

        this.DrawPolyline(rightFace, color, lineWidth);
    }

    /// <summary>
    /// This mirrors DrawHexagonFaces vertically, with the shared point at (0.5, 0.6) and the flat
    /// face at the bottom.
    /// </summary>
    protected void DrawInvertedHexagonFaces(SKColor bottomColor, SKColor leftColor, SKColor rightColor) {

        SKPoint[] bottom = new SKPoint[4] {
            new SKPoint(0.5f, 1f),
            new SKPoint(1f, 0.8f),
            new SKPoint(0.5f, 0.6f),
            new SKPoint(0f, 0.8f)
        };

        this.DrawPolygon(bottom, bottomColor, outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);

        SKPoint[] right = new SKPoint[4] {
            new SKPoint(0.5f, 0.6f),
            new SKPoint(1f, 0.8f),
            new SKPoint(1f, 0.2f),
            new SKPoint(0.5f, 0f)
        };

        this.DrawPolygon(right, rightColor, outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);

        SKPoint[] left = new SKPoint[4] {
            new SKPoint(0.5f, 0.6f),
            new SKPoint(0f, 0.8f),
            new SKPoint(0f, 0.2f),
            new SKPoint(0.5f, 0f)
        };

        this.DrawPolygon(left, leftColor, outlined: false, EncodedStringTable.LookupString(-2032505798), 1f);
    }

    protected void DrawNumberedDot(int number, SKColor color) {

        // Fills the whole icon with the gradient, then writes the number in the contrast colour
        // near the top.
        this.DrawRectangle(0f, 0f, 1f, 1f, color, stroke: false, 1f);

        this.DrawCenteredText(this.GetContrastColor(), number.ToString(), 0.04f, 1.4f, bold: true);
    }

    protected void DrawCenteredText(SKColor color, string text, float top, float scale, bool bold) {

        float heightFactor = 1f;

        float sizeFactor = 1.4f;

        // For a 36-pixel icon at scale 1 the text size is 1.4 × 7 × 36 / 18 = 19.6.
        float textSize = sizeFactor * scale * 7f * (float)this.size / 18f;

        using (SKPaint paint = new SKPaint()) {

            paint.TextSize = textSize;

            paint.Color = color;

            paint.FakeBoldText = bold;

            paint.TextAlign = SKTextAlign.Left;

            paint.IsAntialias = this.antialias;

            SKRect bounds = default;

            paint.MeasureText(text, ref bounds);

            // A negative top means the glyphs rise above the baseline, so the baseline is pushed
            // down by 1.1 times the text height.
            if (bounds.Top < 0f) {

                heightFactor = 1.1f;
            }
            float width = bounds.Width;

            // Centres horizontally from the measured width, using half the side after integer
            // division.
            float x = (float)(this.size / 2) - width / 2f;

            SKTypeface typeface = ColorPalette.ResolveFont(text).Typeface;
            using SKFont font = new SKFont(typeface, 12f);

            font.Size = textSize;

            // The y value is the baseline, so the text's top sits near the top fraction of the
            // side.
            this.Canvas.DrawText(text, x, top * (float)this.size + bounds.Height * heightFactor, font, paint);
        }
    }

    protected void DrawText(SKColor color, string text, float x, float y, float scale, bool bold) {

        // This is the same text-size formula as DrawCenteredText. x and y are fractions of the
        // side.
        float textSize = 1.4f * scale * 7f * (float)this.size / 18f;

        float heightFactor = 1f;

        using (SKPaint paint = new SKPaint()) {

            paint.TextSize = textSize;

            paint.Color = color;

            paint.FakeBoldText = bold;

            paint.TextAlign = SKTextAlign.Left;

            paint.IsAntialias = this.antialias;

            SKRect bounds = default;

            paint.MeasureText(text, ref bounds);

            if (bounds.Top < 0f) {

                heightFactor = 1.1f;
            }
            using SKFont font = new SKFont(ColorPalette.ResolveFont(text).Typeface, 12f);

            font.Size = textSize;

            // y marks roughly the top of the text, and the baseline is placed one measured height
            // (times 1.1 when glyphs rise) below it.
            this.Canvas.DrawText(text, x * (float)this.size, y * (float)this.size + bounds.Height * heightFactor, font, paint);
        }
    }

    protected void DrawArcStroke(SKColor color, float x, float y, float width, float height, float startAngle, float sweepAngle, float strokeWidth) {

        using SKPaint sKPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = color,
            StrokeWidth = this.unit * strokeWidth,
            IsAntialias = this.antialias
        };

        SKRect sKRect = new SKRect(x * (float)this.size, y * (float)this.size, (x + width) * (float)this.size, (y + height) * (float)this.size);

        // Skia takes the angles in degrees. Without the centre, only the curved stroke is drawn,
        // with a width in units.
        this.Canvas.DrawArc(sKRect, startAngle, sweepAngle, useCenter: false, sKPaint);
    }

    protected void DrawArc(SKColor color, float x, float y, float width, float height, float startAngle, float sweepAngle, bool stroke, float strokeWidth) {

        bool useCenter = true;

        using (SKPaint paint = new SKPaint()) {

            // A filled arc is drawn as a wedge joined to the oval's centre and shaded by the
            // gradient.
            if (!stroke) {

                paint.Style = SKPaintStyle.Fill;

                paint.Shader = this.CreateGradientShader(color);
            }
            else {

                paint.Style = SKPaintStyle.Stroke;

                useCenter = false;

                // Unlike DrawArcStroke, this stroke width is in raw pixels, not units.
                paint.StrokeWidth = strokeWidth;
            }
            paint.Color = color;

            paint.IsAntialias = this.antialias;

            SKRect oval = new SKRect(x * (float)this.size, y * (float)this.size, (x + width) * (float)this.size, (y + height) * (float)this.size);

            this.Canvas.DrawArc(oval, startAngle, sweepAngle, useCenter, paint);
        }
    }

    protected void DrawFilledOval(SKColor color, float x, float y, float width, float height) {

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Fill;

        paint.Color = color;

        paint.Shader = this.CreateGradientShader(color);

        paint.IsAntialias = this.antialias;

        SKRect oval = new SKRect(x * (float)this.size, y * (float)this.size, (x + width) * (float)this.size, (y + height) * (float)this.size);

        this.Canvas.DrawOval(oval, paint);
    }

    protected void DrawOvalOutline(SKColor color, float x, float y, float width, float height, float strokeWidth) {

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Stroke;

        paint.Color = color;

        // The outline width is in units, so it grows with the icon.
        paint.StrokeWidth = strokeWidth * this.unit;

        paint.IsAntialias = this.antialias;

        SKRect oval = new SKRect(x * (float)this.size, y * (float)this.size, (x + width) * (float)this.size, (y + height) * (float)this.size);

        this.Canvas.DrawOval(oval, paint);
    }

    protected void DrawLine(float x1, float y1, float x2, float y2, SKColor color, float width) {

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Stroke;

        // A transparent colour uses Src blending so the line erases pixels rather than drawing
        // nothing.
        if (color == SKColors.Transparent) {

            paint.BlendMode = SKBlendMode.Src;

            paint.Color = color;
        }
        else {

            paint.Color = color;
        }
        paint.StrokeWidth = width * this.unit;

        paint.IsAntialias = this.antialias;

        this.Canvas.DrawLine(x1 * (float)this.size, y1 * (float)this.size, x2 * (float)this.size, y2 * (float)this.size, paint);
    }

    protected void DrawDashedLine(float x1, float y1, float x2, float y2, SKColor color, float width) {

        float strokeWidth = width * this.unit;

        using SKPaint paint = new SKPaint();

        paint.Style = SKPaintStyle.Stroke;

        paint.Color = color;

        paint.StrokeWidth = strokeWidth;

        paint.IsAntialias = this.antialias;

        // Dashes and gaps are each three stroke widths long. For a 20-pixel icon with width 1 that
        // gives 3 pixels on and 3 pixels off.
        paint.PathEffect = SKPathEffect.CreateDash([3f * strokeWidth, 3f * strokeWidth], 0f);

        this.Canvas.DrawLine(x1 * (float)this.size, y1 * (float)this.size, x2 * (float)this.size, y2 * (float)this.size, paint);
    }
}
