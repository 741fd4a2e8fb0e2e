/*
 * Implements an effect on 8-bit layer bitmaps that stamps circle masks along the edges of lit
 * shapes and then dims or patterns the lit pixels those circles do not cover. ByteCodec derives
 * bit-packing constants from a colour-type number and scales packed values up to the byte range.
 * LayerCalculator turns a minimum diameter into a pixel radius and builds a circle mask and
 * optional checker overlays once, in its constructor. ApplyEffect or ApplyFade then rewrite a
 * layer's bytes in place, and CreateDotBitmap runs the effect on a drawn ellipse. CircleShape and
 * PrintHandler draw fixed shapes in unit coordinates.
 */
#pragma warning disable
using SkiaSharp;

internal static partial class ByteCodec {
    public static int bitShift;
    public static int blockSize;
    public static int blockMask;
    public static int doubleBlockSize;
    public static int doubleBlockMask;
    public static int shiftRemainder;
    public static int multiplier;
    public static int mode;

    public static void SetMode(ColorType colorType)
    {
        ByteCodec.mode = (int)colorType;
        int type = ByteCodec.mode;
        switch (type)
        {
            case 4:
                ByteCodec.bitShift = 2;
                // 85 scales the largest 2-bit value to the byte maximum: 3 * 85 = 255.
                ByteCodec.multiplier = 85;
                break;
            case 256:
                ByteCodec.bitShift = 8;
                ByteCodec.multiplier = 1;
                break;
            default:
                ByteCodec.bitShift = 4;
                // 17 does the same for 4-bit values: 15 * 17 = 255.
                ByteCodec.multiplier = 17;
                break;
        }

        // Mode 4 gives blockSize 4, blockMask 3, doubleBlockSize 8, doubleBlockMask 7 and
        // shiftRemainder 6; mode 256 gives 256, 255, 512, 511 and 0; any other mode gives 16, 15,
        // 32, 31 and 4.
        ByteCodec.blockSize = 1 << ByteCodec.bitShift;
        ByteCodec.blockMask = ByteCodec.blockSize - 1;
        ByteCodec.doubleBlockSize = ByteCodec.blockSize * 2;
        ByteCodec.doubleBlockMask = ByteCodec.doubleBlockSize - 1;
        ByteCodec.shiftRemainder = 8 - ByteCodec.bitShift;
    }

    /// <summary>
    /// Relies on SetMode having set mode and multiplier first, and returns the scaled byte rather
    /// than changing any buffer.
    /// </summary>
    public static byte ApplyMode(byte value)
    {
        switch (ByteCodec.mode)
        {
            case 0:
                value = (byte)(value * ByteCodec.multiplier);
                value = (byte)((sbyte)value >> 7);
                break;
            case 4:
                ByteCodec.bitShift = 2;
                value = (byte)(value * ByteCodec.multiplier);
                break;
            case 256:
                // Mode 256 leaves the byte unchanged, matching its multiplier of 1.
                value = value;
                break;
            default:
                value = (byte)(value * ByteCodec.multiplier);
                ByteCodec.multiplier = 17;
                break;
        }

        return value;
    }
}

internal sealed class LayerCalculator : ExposureInfo {
    /// <summary>
    /// Two full-frame checker patterns, one for even and one for odd dlCounter values. They are
    /// allocated only when undercutOverlay is true, and read only while _enableUndercutOverlay is
    /// set.
    /// </summary>
    byte[] _undercutOverlayDlEven;
    byte[] _undercutOverlayDlOdd;

    /// <summary>
    /// Circle radius in pixels. It stays 0 when minDiameter is tiny or truncates below one pixel,
    /// and ApplyEffect and ApplyFade then return at once.
    /// </summary>
    private int _spacing;

    private float _transparency;
    private int _startplate;
    private byte[,] _circles;
    private int _width;
    private int _height;
    private bool _enableUndercutOverlay;

    public LayerCalculator(int width, int height, float spacing, float transparency, float minDiameter, int startPlate, bool undercutOverlay)
        : base(ResourceStrings2.mhi(), false) {
        _width = width;
        _height = height;
        // Stores the fraction of intensity kept in the dimmed area: a transparency of 30 gives
        // 0.7, and 0 gives 1, which the effect methods treat as nothing to do.
        _transparency = (100f - transparency) / 100f;
        _startplate = startPlate;
        _enableUndercutOverlay = undercutOverlay;

        if (minDiameter > 1e-06f) {
            // Size of one pixel in the units of spacing and minDiameter: spacing 120 over width
            // 1200 gives 0.1, so a minDiameter of 0.5 becomes a _spacing of 5 pixels.
            float xyCoeff = spacing / width;

            // create filled circles matrix
            _spacing = (int)(minDiameter / xyCoeff);

            if (_spacing > 0) {
                // Built only for a positive radius; the effect methods return before touching
                // _circles whenever _spacing is not positive.
                _circles = CircleMask.CreateCircleMask(_spacing, 255);
            }
        }

        if (undercutOverlay) {
            // Receives the raw percentage, not the converted _transparency factor.
            CreateUndercutOverlay(transparency);
        }
    }

    private void CreateUndercutOverlay(float transparency) {
        int checkerSize = 30;
        int i, j;
        System.Int32 halfChecker = checkerSize / 2;
        // Width of the lit bands in each 30-pixel cell. Transparency 25 gives round((1 - 0.5) *
        // 30) = 15, 0 gives 30 and lights every pixel, and 100 gives 0 and leaves the pattern all
        // zero.
        System.Int32 hole = (int)System.Math.Round((1 - System.Math.Sqrt(transparency / 100.0)) * checkerSize);

        _undercutOverlayDlEven = new byte[_width * _height];
        _undercutOverlayDlOdd = new byte[_width * _height];

        for (i = 0; i < _width; i++) {
            for (j = 0; j < _height; j++) {
                System.Int32 index = j * _width + i;

                var xOfsetEven = i % checkerSize;
                var yOfsetEven = j % checkerSize;
                // Pixels in the first hole columns or rows of each cell become 255 and the rest
                // keep the array default 0, giving lit bands around dark squares.
                if (xOfsetEven < hole || yOfsetEven < hole) {
                    _undercutOverlayDlEven[index] = 255;
                }

                // The odd pattern is the same grid shifted by half a cell (15 pixels) on both
                // axes, so alternate layers light different pixels.
                var xOfsetOdd = (i + halfChecker) % checkerSize;
                var yOfsetOdd = (j + halfChecker) % checkerSize;
                if (xOfsetOdd < hole || yOfsetOdd < hole) {
                    _undercutOverlayDlOdd[index] = 255;
                }
            }
        }
    }

    public override void ApplyEffect(byte[] bitMap, System.Int32 dlCounter) {
        if (_spacing <= 0) {
            return;
        }

        if (_transparency >= 0.9999f) {
            return;
        }

        // Layers up to and including _startplate are left untouched.
        if (dlCounter <= _startplate) {
            return;
        }

        var watch = StartTiming();

        var addition = _spacing;
        int x = 0;
        int y = 0;
        // Collects the union of circles stamped along shape edges; pixels still at zero here are
        // the only ones the second pass may change.
        byte[] copyMap = new byte[_width * _height];

        // The outer one-pixel border is skipped so the four neighbour reads stay inside the
        // buffer.
        for (int j = 1; j < _height - 1; j++) {
            for (int i = 1; i < _width - 1; i++) {
                int index = i + _width * j;

                // Only fully lit (255) pixels with at least one non-255 neighbour count as edges.
                // The first such neighbour, checked in the order left, right, up, down, picks
                // where the circle is stamped.
                if (bitMap[index] == 255) {
                    // determine direction for reprehesentive point
                    if (bitMap[index - 1] != 255) {
                        x = i - addition;
                        y = j - addition;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                    else if (bitMap[index + 1] != 255) {
                        // For a right or lower neighbour the stamp's corner moves by (+1, +1)
                        // compared with a left or upper one.
                        x = i - addition + 1;
                        y = j - addition + 1;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                    else if (bitMap[index - _width] != 255) {
                        x = i - addition;
                        y = j - addition;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                    else if (bitMap[index + _width] != 255) {
                        x = i - addition + 1;
                        y = j - addition + 1;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                }
            }
        }

        // fill rest of the mask or invert
        for (int i = 0; i < bitMap.Length; i++) {
            // Pixels covered by a stamped circle keep their value; outside the circles only exact
            // 255 values change.
            if (copyMap[i] == 0) {
                // rest of the mask
                if (bitMap[i] == 255) {
                    // under-cuts
                    if (_enableUndercutOverlay) {
                        // even or odd layer
                        if ((dlCounter % 2) == 0) {
                            // The parity of dlCounter chooses between the two precomputed grids,
                            // so the pattern alternates from layer to layer.
                            bitMap[i] = _undercutOverlayDlEven[i];
                        }
                        else {
                            bitMap[i] = _undercutOverlayDlOdd[i];
                        }
                    }
                    else {
                        // Scales rather than clears: with _transparency 0.7, 255 becomes
                        // (byte)178.5 = 178.
                        bitMap[i] = (byte)(_transparency * bitMap[i]);
                    }
                }
            }
        }
        StopTiming(watch);
    }

    public void ApplyFade(byte[] bitMap, int dlCounter) {
        if (_spacing <= 0) {
            return;
        }

        if (_transparency >= 0.9999f) {
            return;
        }

        if (dlCounter <= _startplate) {
            return;
        }

        var watch = StartTiming();

        var addition = _spacing;
        int x = 0;
        int y = 0;
        byte[] copyMap = new byte[_width * _height];

        for (int j = 1; j < _height - 1; j++) {
            for (int i = 1; i < _width - 1; i++) {
                int index = i + _width * j;

                // Unlike ApplyEffect, any nonzero value counts as lit and only exact zeros count
                // as empty, so grey edge pixels also take part.
                if (bitMap[index] != 0) {
                    // determine direction for reprehesentive point
                    if (bitMap[index - 1] == 0) {
                        x = i - addition;
                        y = j - addition;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                    else if (bitMap[index + 1] == 0) {
                        x = i - addition + 1;
                        y = j - addition + 1;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                    else if (bitMap[index - _width] == 0) {
                        x = i - addition;
                        y = j - addition;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                    else if (bitMap[index + _width] == 0) {
                        x = i - addition + 1;
                        y = j - addition + 1;
                        CircleMask.MergeMask(_circles, copyMap, _width, _height, x, y, 2 * addition, 2 * addition);
                    }
                }
            }
        }

        // fill rest of the mask or invert
        for (int i = 0; i < bitMap.Length; i++) {
            if (copyMap[i] == 0) {
                // rest of the mask
                if (bitMap[i] != 0) {
                    // Every lit pixel outside the circles is scaled, grey ones included, so 100
                    // becomes 70 with a factor of 0.7; no checker overlay is used here.
                    bitMap[i] = (byte)(_transparency * bitMap[i]);
                }
            }
            else {
                // remove mask
                copyMap[i] = 0;
            }
        }
        StopTiming(watch);
    }

    public SkiaSharp.SKBitmap CreateDotBitmap() {
        SKBitmap retVal = new SKBitmap(_width, _height, SKColorType.Gray8, SKAlphaType.Unpremul);
        using (SKCanvas canvas = new SKCanvas(retVal)) {
            // A white ellipse inset 5 pixels is drawn on black with antialiasing off, so its
            // pixels are exactly 255 or 0, the values ApplyEffect tests for.
            canvas.Clear(SKColors.Black);

            using (SKPaint paint = new SKPaint {
                IsAntialias = false,
                Color = SKColors.White,
                Style = SKPaintStyle.Fill
            }) {
                // make ellipse
                canvas.DrawOval(_width / 2, _height / 2, _width / 2 - 5, _height / 2 - 5, paint);
            }
        }

        // The bytes then go through ApplyEffect with dlCounter 10000, which passes the _startplate
        // check for any start plate below 10000 and, being even, selects the even overlay.
        byte[] bytes = BitmapHelpers.GetPixelBytes(retVal, false);

        // apply blunt mask
        this.ApplyEffect(bytes, 10000);

        // to support image
        return BitmapHelpers.CreateBitmapFromBytes(bytes, _width, _height, SKColorType.Gray8);
    }

    public override void ProcessRegion(byte[] dest, int width, int height) {
    }
}

internal sealed class CircleShape : CanvasBase {
    protected override void DrawCanvas()
    {
        // All positions and sizes here are fractions of the canvas between 0 and 1.
        base.DrawDot(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.8f, SkiaSharp.SKColors.LightGray, false);
        base.DrawSector(SkiaSharp.SKColors.Gray, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
        base.DrawPlus(0.75f, 0.25f, SkiaSharp.SKColors.DarkGray, 3f);
    }
}

internal sealed class PrintHandler : CanvasBase {
    protected override void DrawCanvas()
    {
        // The points are fractions of the canvas, listed in order around a single closed outline.
        SkiaSharp.SKPoint[] points = new SkiaSharp.SKPoint[]
        {
            new SkiaSharp.SKPoint(0.0f, 0.0f),
            new SkiaSharp.SKPoint(0.0f, 1.0f),
            new SkiaSharp.SKPoint(1, 1),
            new SkiaSharp.SKPoint(1, 0.2f),
            new SkiaSharp.SKPoint(0.8f, 0),
            new SkiaSharp.SKPoint(0.8f, 0.35f),
            new SkiaSharp.SKPoint(0.2f, 0.35f),
            new SkiaSharp.SKPoint(0.2f, 0)
        };
        base.DrawPolygon(points, base.SecondaryColor(), false, ResourceStrings.GetString(1582508818), 1.0f);
        base.DrawRectangle(0.55f, 0f, 0.15f, 0.25f, base.SecondaryColor(), false, 1f);
        base.DrawRectangle(0.2f, 0.5f, 0.6f, 0.35f, base.InverseColor(), false, 1f);
    }
}
