/*
 * Holds a reflection-based text-to-Vector33 property converter, a holder for probe dimensions, a
 * triangle icon, an edge-fade filter for 8-bit layer images, and a LightRay struct with
 * plane-style hit tests. The fade filter finds lit pixels that touch an unlit neighbour and stamps
 * a round kernel into a fresh scratch mask around each one. It then dims or checker-patterns only
 * the lit pixels whose mask entry is still zero. LightRay.TraceSamples stores two in-plane axes
 * that PointAt later reads, so it has to run first on the same struct variable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class PropertyVectorConverter : PropertyEditorBase
{
    /// <summary>
    /// Parses the text with Vector33.TryParseVector and writes the result through reflection; on a
    /// parse failure it logs a formatted message and returns false without touching the property.
    /// </summary>
    public override bool SetValueFromText(object target, System.Reflection.PropertyInfo property, string text)
    {
        if (!Vector33.TryParseVector(text, out Vector33 output))
        {
            // The message is built by concatenating the raw text between two looked-up fragments
            // and then formatting it with DisplayName, the text and the separator hint from
            // GetErrorMessageEnd.
            AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032476352) + text + EncodedStringTable.LookupString(-2032525202), DisplayName, text, GetErrorMessageEnd()));
            return false;
        }

        property.SetValue(target, output);

        return true;
    }

    private string GetErrorMessageEnd()
    {
        // Formats a looked-up template with PropertyEditorBase.ComponentSeparator, so the message
        // follows whatever separator the base class defines.
        return string.Format(EncodedStringTable.LookupString(-2032476665), PropertyEditorBase.ComponentSeparator);
    }

    public override string GetDisplayText(object target, System.Reflection.PropertyInfo property)
    {
        // A null property value gets a fixed looked-up string; any other value is shown as
        // DisplayName, a looked-up fragment and the separator hint, not the value itself.
        if (property.GetValue(target) == null)
        {
            return EncodedStringTable.LookupString(-2032524322);
        }
        return DisplayName + EncodedStringTable.LookupString(-2032523668) + GetErrorMessageEnd();
    }
}

/// <summary>
/// Plain mutable holder for a shape kind, three integer dimensions and an InverseRay; the
/// constructor routes every argument through its setter.
/// </summary>
internal sealed class ProbeResult : ObjectBase
{
    private MouseButtonKind shape;
    private int width;
    private int height;
    private int depth;
    private InverseRay ray;

    public ProbeResult(MouseButtonKind shape, int width, int height, int depth, InverseRay ray)
    {
        SetShape(shape);
        SetWidth(width);
        SetHeight(height);
        SetDepth(depth);
        SetRay(ray);
    }

    public MouseButtonKind Shape()
    {
        return shape;
    }

    public void SetShape(MouseButtonKind value)
    {
        shape = value;
    }

    public int Width()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int Height()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    public int Depth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        depth = value;
    }

    public InverseRay Ray()
    {
        return ray;
    }

    public void SetRay(InverseRay value)
    {
        ray = value;
    }
}

internal sealed class DropdownArrowIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        // The three vertices are fractional coordinates: a base edge at y 0.65 from x 0.25 to 0.75
        // and an apex at (0.5, 0.3), drawn in a contrast colour with stroke width 1.
        DrawPolygon(new SkiaSharp.SKPoint[]{new SkiaSharp.SKPoint(0.25f, 0.65f), new SkiaSharp.SKPoint(0.75f, 0.65f), new SkiaSharp.SKPoint(0.5f, 0.3f)}, GetContrastColor(), false, EncodedStringTable.LookupString(-2032477923), 1f);
    }
}

internal sealed class EdgeFadeEffect : ByteWriterBase
{
    /// <summary>
    /// Fade band radius in pixels; stays 0 when fadeDistance is tiny or rounds down, which turns
    /// both fade passes into no-ops.
    /// </summary>
    private int fadeRadius;
    /// <summary>
    /// Multiplier applied to faded pixels, e.g. fadePercent 30 gives 0.7, so a 255 pixel becomes
    /// (byte)178.5 = 178.
    /// </summary>
    private float fadeFactor;
    private int skipLayers;
    /// <summary>
    /// Round kernel from ImageMath, built only when fadeRadius &gt; 0.
    /// </summary>
    private byte[,] kernel;
    private int imageWidth;
    private int imageHeight;
    private bool useChecker;
    /// <summary>
    /// Full-image checker masks used on even and odd layers when useChecker is set; null otherwise.
    /// </summary>
    private byte[] evenPattern;
    private byte[] oddPattern;

    public EdgeFadeEffect(int width, int height, float physicalWidth, float fadePercent, float fadeDistance, int skipLayers, bool useChecker) : base(LocalizedStrings.LocalizedText0372(), false)
    {
        imageWidth = width;
        imageHeight = height;
        fadeFactor = (100f - fadePercent) / 100f;
        this.skipLayers = skipLayers;
        this.useChecker = useChecker;
        if (fadeDistance > 1e-06f)
        {
            // Converts physical distance to pixels, e.g. physicalWidth 120 over 1200 pixels gives
            // 0.1 per pixel, so fadeDistance 0.5 yields fadeRadius 5.
            float pixelSize = physicalWidth / width;
            fadeRadius = (int)(fadeDistance / pixelSize);
            if (fadeRadius > 0)
            {
                kernel = ImageMath.CreateRoundKernel(fadeRadius, 255);
            }
        }

        if (useChecker)
        {
            BuildCheckerPatterns(fadePercent);
        }
    }

    private void BuildCheckerPatterns(float percent)
    {
        int cell = 30;
        int x, y, lineWidth, cellY;
        int half = cell / 2;
        // Line width is chosen so the lit share of a 30-pixel cell is about (100 - percent)%:
        // percent 25 gives sqrt 0.5, lineWidth 15, and lit share 1 - (15/30)^2 = 0.75, matching
        // fadeFactor.
        lineWidth = (int)System.Math.Round((1d - System.Math.Sqrt(percent / 100d)) * cell);
        evenPattern = new byte[imageWidth * imageHeight];
        oddPattern = new byte[imageWidth * imageHeight];
        for (x = 0; x < imageWidth; x++)
        {
            for (y = 0; y < imageHeight; y++)
            {
                int index, cellX, shiftedX;
                index = y * imageWidth + x;
                cellX = x % cell;
                cellY = y % cell;
                if (cellX < lineWidth || cellY < lineWidth)
                {
                    evenPattern[index] = 255;
                }

                // The odd pattern is the even grid shifted by half a cell (15 pixels) on both
                // axes, so alternating layers place their lines in different spots.
                shiftedX = (x + half) % cell;
                cellY = (y + half) % cell;
                if (shiftedX < lineWidth || cellY < lineWidth)
                {
                    oddPattern[index] = 255;
                }
            }
        }
    }

    /// <summary>
    /// Requires pixels to hold exactly imageWidth * imageHeight bytes, since the mask and checker
    /// arrays are indexed with the same offsets.
    /// </summary>
    public override void ProcessImage(byte[] pixels, int layer)
    {
        if (fadeRadius <= 0)
        {
            return;
        }

        if (fadeFactor >= 0.9999f)
        {
            return;
        }

        // Layers up to and including skipLayers pass through unchanged.
        if (layer <= skipLayers)
        {
            return;
        }

        int size, index, left, top, y, x;
        byte[] mask;
        int offset;
        System.Diagnostics.Stopwatch timer = StartTimer();
        size = fadeRadius;
        left = 0;
        top = 0;
        mask = new byte[imageWidth * imageHeight];
        // Loops skip the outer row and column on each side so the four neighbour reads stay inside
        // the array.
        for (y = 1; y < imageHeight - 1; y++)
        {
            for (x = 1; x < imageWidth - 1; x++)
            {
                offset = x + imageWidth * y;
                // Only pixels that are exactly 255 count as lit here; anything else, including
                // partial grey values, is treated as background.
                if (pixels[offset] == 255)
                {
                    // Neighbours are tested left, right, up, down, and only the first unlit one
                    // stamps, so each edge pixel stamps once.
                    if (pixels[offset - 1] != 255)
                    {
                        left = x - size;
                        top = y - size;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                    else if (pixels[offset + 1] != 255)
                    {
                        // For right or lower edges the stamp origin is shifted by one pixel toward
                        // the edge compared with the left and upper cases.
                        left = x - size + 1;
                        top = y - size + 1;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                    else if (pixels[offset - imageWidth] != 255)
                    {
                        left = x - size;
                        top = y - size;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                    else if (pixels[offset + imageWidth] != 255)
                    {
                        left = x - size + 1;
                        top = y - size + 1;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                }
            }
        }

        for (index = 0; index < pixels.Length; index++)
        {
            // Only fully lit pixels that no stamp reached are altered, so the stamped band around
            // edges keeps its original value.
            if (mask[index] == 0 && pixels[index] == 255)
            {
                if (useChecker)
                {
                    // Layer parity picks the pattern; even layers, including the 10000 used by
                    // CreateOvalMask, take evenPattern.
                    if (layer % 2 == 0)
                    {
                        pixels[index] = evenPattern[index];
                    }
                    else
                    {
                        pixels[index] = oddPattern[index];
                    }
                }
                else
                {
                    pixels[index] = (byte)(fadeFactor * pixels[index]);
                }
            }
        }
        StopTimer(timer);
    }

    /// <summary>
    /// Same edge stamping as ProcessImage, but any non-zero pixel counts as lit and only zero
    /// counts as background, and it always scales by fadeFactor instead of using the checker
    /// patterns.
    /// </summary>
    public void ApplyFadeToEdges(byte[] pixels, int layer)
    {
        if (fadeRadius <= 0)
        {
            return;
        }

        if (fadeFactor >= 0.9999f)
        {
            return;
        }

        if (layer <= skipLayers)
        {
            return;
        }

        int size, left, top, y, x, index;
        byte[] mask;
        int offset;
        System.Diagnostics.Stopwatch timer = StartTimer();
        size = fadeRadius;
        left = 0;
        top = 0;
        mask = new byte[imageWidth * imageHeight];
        for (y = 1; y < imageHeight - 1; y++)
        {
            for (x = 1; x < imageWidth - 1; x++)
            {
                offset = x + imageWidth * y;
                if (pixels[offset] != 0)
                {
                    if (pixels[offset - 1] == 0)
                    {
                        left = x - size;
                        top = y - size;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                    else if (pixels[offset + 1] == 0)
                    {
                        left = x - size + 1;
                        top = y - size + 1;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                    else if (pixels[offset - imageWidth] == 0)
                    {
                        left = x - size;
                        top = y - size;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                    else if (pixels[offset + imageWidth] == 0)
                    {
                        left = x - size + 1;
                        top = y - size + 1;
                        ImageMath.StampKernel(kernel, mask, imageWidth, imageHeight, left, top, 2 * size, 2 * size);
                    }
                }
            }
        }

        for (index = 0; index < pixels.Length; index++)
        {
            if (mask[index] == 0)
            {
                // Zero pixels stay zero, and any other unmasked value is scaled, e.g. 200 with
                // factor 0.7 becomes 140.
                if (pixels[index] != 0)
                {
                    pixels[index] = (byte)(fadeFactor * pixels[index]);
                }
            }
            else
            {
                mask[index] = 0;
            }
        }
        StopTimer(timer);
    }

    /// <summary>
    /// Draws a white oval inset 5 pixels from each side on a black Gray8 bitmap and runs
    /// ProcessImage on it to give a preview of the fade.
    /// </summary>
    public SkiaSharp.SKBitmap CreateOvalMask()
    {
        SkiaSharp.SKPaint paint = default;
        SkiaSharp.SKBitmap bitmap = new SkiaSharp.SKBitmap(imageWidth, imageHeight, SkiaSharp.SKColorType.Gray8, SkiaSharp.SKAlphaType.Unpremul);
        SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(bitmap);
        try
        {
            canvas.Clear(SkiaSharp.SKColors.Black);
            SkiaSharp.SKPaint newPaint = new SkiaSharp.SKPaint();
            paint = newPaint;
            try
            {
                // Antialiasing is off so oval pixels are exactly 0 or 255, which is what the ==
                // 255 tests in ProcessImage need.
                paint.IsAntialias = false;
                paint.Color = SkiaSharp.SKColors.White;
                paint.Style = SkiaSharp.SKPaintStyle.Fill;
                canvas.DrawOval(imageWidth / 2, imageHeight / 2, imageWidth / 2 - 5, imageHeight / 2 - 5, paint);
            }
            finally
            {
                ((System.IDisposable)paint).Dispose();
            }
        }
        finally
        {
            ((System.IDisposable)canvas).Dispose();
        }

        byte[] pixels = DrawingHelpers.GetPixelBytes(bitmap, false);
        // Layer 10000 exceeds any usual skipLayers value so the fade is applied, and being even it
        // selects evenPattern when checker mode is on.
        ProcessImage(pixels, 10000);
        return DrawingHelpers.CreateBitmapFromPixels(pixels, imageWidth, imageHeight, new System.Nullable<SkiaSharp.SKColorType>(SkiaSharp.SKColorType.Gray8));
    }

    public override void WriteBytesRange(byte[] data, int offset, int count)
    {
    }
}

internal struct LightRay
{
    private Vector33 origin;
    /// <summary>
    /// Holds dot(origin, direction): every point p with dot(p, Direction()) equal to this value
    /// lies in the plane through Origin across Direction.
    /// </summary>
    private float squaredLength;
    private Vector33 direction;
    private bool isActive;
    private bool isFlipped;
    private float width;
    public SkiaSharp.SKColor Color;
    private Vector33 normal;
    private Vector33 tangent;

    /// <summary>
    /// Starts inactive, unflipped, HotPink with width 2, and with zero Normal and Tangent until
    /// TraceSamples sets them.
    /// </summary>
    public LightRay(Vector33 direction, Vector33 origin)
    {
        SetDirection(direction);
        SetOrigin(origin);
        SetSquaredLength(Vector33.Dot(origin, direction));
        SetIsFlipped(false);
        SetIsActive(false);
        Color = SkiaSharp.SKColors.HotPink;
        SetWidth(2f);
        SetNormal(Vector33.Zero);
        SetTangent(Vector33.Zero);
    }

    public readonly Vector33 Origin()
    {
        return origin;
    }

    public void SetOrigin(Vector33 value)
    {
        origin = value;
    }

    public readonly float SquaredLength()
    {
        return squaredLength;
    }

    public void SetSquaredLength(float value)
    {
        squaredLength = value;
    }

    public readonly Vector33 Direction()
    {
        return direction;
    }

    public void SetDirection(Vector33 value)
    {
        direction = value;
    }

    public readonly bool IsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public readonly bool IsFlipped()
    {
        return isFlipped;
    }

    public void SetIsFlipped(bool value)
    {
        isFlipped = value;
    }

    public readonly float Width()
    {
        return width;
    }

    public void SetWidth(float value)
    {
        width = value;
    }

    public readonly Vector33 Normal()
    {
        return normal;
    }

    public void SetNormal(Vector33 value)
    {
        normal = value;
    }

    public readonly Vector33 Tangent()
    {
        return tangent;
    }

    public void SetTangent(Vector33 value)
    {
        tangent = value;
    }

    public float DistanceTo(Vector33 point)
    {
        // Signed component of point - Origin along Direction; it equals true distance only when
        // Direction has unit length.
        float distance = Vector33.Dot(Vector33.Difference(point, Origin()), Direction());
        return distance;
    }

    public Vector33 ProjectPoint(Vector33 point)
    {
        float distance = Vector33.Dot(Vector33.Difference(point, Origin()), Direction());
        // Adds Direction scaled by that component to the point, e.g. with Origin zero, Direction
        // (0,0,1) and point (1,0,2) the result is (1,0,4).
        return point + Direction() * distance;
    }

    public float SignedDistance(Vector33 point)
    {
        float along = Vector33.Dot(point, Direction());
        // Zero for points on the plane, positive on the side Direction points to, e.g. Direction
        // (0,0,1), Origin (0,0,5), point (0,0,8) gives 8 - 5 = 3.
        return along - SquaredLength();
    }

    /// <summary>
    /// Recomputes and stores both in-plane axes, then maps each point through ProjectPoint to (X,
    /// Y) coordinates along them relative to Origin; as LightRay is a struct, the stored axes
    /// persist only on the variable the call is made on.
    /// </summary>
    public System.Collections.Generic.List<Vector2> TraceSamples(System.Collections.Generic.List<Vector33> points)
    {
        System.Tuple<Vector33, Vector33> axes = FindExtremes();
        SetNormal(axes.Item1);
        SetTangent(axes.Item2);
        System.Collections.Generic.List<Vector2> result = new System.Collections.Generic.List<Vector2>();
        Vector33 projected;
        foreach (Vector33 point in points)
        {
            projected = ProjectPoint(point);
            Vector2 sample;
            sample = default;
            sample.X = Vector33.Dot(projected - Origin(), axes.Item1);
            sample.Y = Vector33.Dot(projected - Origin(), axes.Item2);
            result.Add(sample);
        }

        return result;
    }

    public Vector33 PointAt(Vector2 sample)
    {
        // Before TraceSamples runs, Normal and Tangent still hold the constructor's
        // Zero values.
        Vector33 point = Origin() + Normal() * sample.X + Tangent() * sample.Y;
        return point;
    }

    /// <summary>
    /// Counts only rays heading against Direction: facing &gt;= 0, which covers parallel rays,
    /// returns -1.
    /// </summary>
    public float IntersectTime(InverseRay ray)
    {
        float miss = -1f;
        float facing = Vector33.Dot(ray.Direction, Direction());
        float start = Vector33.Dot(ray.Origin, Direction());
        if (facing >= 0f)
        {
            return -1f;
        }

        // Solves dot(ray.Origin + t * ray.Direction, Direction) = SquaredLength, e.g. plane offset
        // 5 with a ray from (0,0,10) along (0,0,-1) gives t = (5 - 10) / -1 = 5.
        float time = (SquaredLength() - start) / facing;
        if (time >= 0f)
        {
            return time;
        }

        return miss;
    }

    public float SegmentHitTime(Vector33 start, Vector33 end)
    {
        // Returns the fraction of the way from start to end where the segment crosses the plane,
        // with both endpoints excluded; a segment with no component along Direction returns -1.
        float along = Vector33.Dot(end - start, Direction());
        if (along == 0f)
        {
            return -1f;
        }

        // E.g. Origin (0,0,5), Direction (0,0,1), start at zero and end (0,0,10) give 5 / 10 =
        // 0.5.
        float time = Vector33.Dot(Origin() - start, Direction()) / along;
        if (time > 0f)
        {
            if (time < 1f)
            {
                return time;
            }
        }

        return -1f;
    }

    /// <summary>
    /// Same solve as IntersectTime but accepts rays from either side; only an exactly parallel ray
    /// (facing == 0) or a crossing behind the ray origin returns -1.
    /// </summary>
    public float RayHitTime(InverseRay ray)
    {
        float facing = Vector33.Dot(ray.Direction, Direction());
        float start = Vector33.Dot(ray.Origin, Direction());
        if (facing == 0f)
        {
            return -1f;
        }

        float time = (SquaredLength() - start) / facing;
        if (time >= 0f)
        {
            return time;
        }

        return -1f;
    }

    /// <summary>
    /// Crosses UnitX with Direction, normalises, then crosses that result with Direction again,
    /// giving two axes that are both perpendicular to Direction and to each other.
    /// </summary>
    public System.Tuple<Vector33, Vector33> FindExtremes()
    {
        Vector33 cross = Vector33.Cross(Vector33.UnitX, Direction());
        Vector33 first = cross.Normalized();
        cross = Vector33.Cross(first, Direction());
        Vector33 second = cross.Normalized();
        return new System.Tuple<Vector33, Vector33>(first, second);
    }
}
