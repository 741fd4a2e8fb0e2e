/*
 * Supplies SkiaSharp drawing, colour and pixel-buffer helpers: colour arithmetic and parsing,
 * byte-array flips and channel extraction, text measurement and wrapping, and ready-made drawings
 * such as arrows, labels, badges and generated bitmaps. Pixel work takes a byte array from a
 * bitmap, changes it, and hands it back by pinning it with GCHandle and installing it as the
 * bitmap's pixel memory; Skia's release callback frees the handle. The text helpers share one
 * rule: MeasureTextBounds returns glyph bounds relative to the baseline, and callers subtract
 * bounds.MidY to centre text vertically. Several drawing methods read colours and fonts from the
 * shared SceneState settings and ColorPalette rather than from their parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using SkiaSharp;

using FCore;

internal static class DrawingHelpers
{
    /// <summary>
    /// One Random is shared by the two random-colour helpers. The speckle generators take their
    /// positions and radii from RandomUtils instead.
    /// </summary>
    private static Random rng = new Random();

    public static object SyncRoot = new object();

    /// <summary>
    /// Random.Next excludes its upper bound, so each channel falls in 128..254, and the
    /// three-argument constructor makes the colour opaque. RandomDarkColor below covers 0..127 in
    /// the same way.
    /// </summary>
    public static SKColor RandomLightColor()
    {
        return new SKColor((byte)rng.Next(128, 255), (byte)rng.Next(128, 255), (byte)rng.Next(128, 255));
    }

    public static SKColor RandomDarkColor()
    {
        return new SKColor((byte)rng.Next(0, 128), (byte)rng.Next(0, 128), (byte)rng.Next(0, 128));
    }

    public static SKPoint ToSkPoint(this Vector2 point)
    {
        return new SKPoint(point.X, point.Y);
    }

    public static Vector2 ToVector2(this SKPoint point)
    {
        return new Vector2(point.X, point.Y);
    }

    /// <summary>
    /// Reverses the row order. FlipRows swaps the bitmap's bytes row by row, then
    /// InstallPixelBuffer installs the swapped array as the bitmap's pixel memory and keeps it
    /// pinned until Skia releases it.
    /// </summary>
    public static void FlipVertical(this SKBitmap bitmap)
    {
        byte[] pixels = bitmap.Bytes;
        FlipRows(pixels, bitmap.Width, bitmap.Height);
        InstallPixelBuffer(bitmap, pixels);
    }

    /// <summary>
    /// Mirrors left to right with the same flow as FlipVertical. FlipColumns swaps the bytes and
    /// InstallPixelBuffer installs the array back.
    /// </summary>
    public static void FlipHorizontal(this SKBitmap bitmap)
    {
        byte[] pixels = bitmap.Bytes;
        FlipColumns(pixels, bitmap.Width, bitmap.Height);
        InstallPixelBuffer(bitmap, pixels);
    }

    /// <summary>
    /// Swaps row y with row height-1-y for the top half only, so with an odd height the middle row
    /// stays put. Row length is pixels.Length / height, so the array must hold height equal rows.
    /// Example: 4x3 BGRA is 48 bytes, giving 16 per row, and row 0 swaps with row 2.
    /// </summary>
    public static void FlipRows(byte[] pixels, int width, int height)
    {
        int numOfElements = pixels.Length / height;
        int y, i;

        byte tmp = 0;
        int top = 0;
        int bot = 0;
        for (y = 0; y < height / 2; y++)
        {
            // horizontal line
            for (i = 0; i < numOfElements; i++)
            {
                int mirrorY = height - y - 1;
                top = y * numOfElements + i;
                bot = mirrorY * numOfElements + i;

                // swap top and bottom
                tmp = pixels[top];
                pixels[top] = pixels[bot];
                pixels[bot] = tmp;
            }
        }
    }

    /// <summary>
    /// Mirrors each row in place and moves all bytes of a pixel together, so the channel order
    /// inside a pixel is kept. bytesPerPixel is pixels.Length / (width * height): 48 bytes for 4x3
    /// gives 4. Pixel x swaps with pixel width-1-x, and with an odd width the centre column stays
    /// put.
    /// </summary>
    public static void FlipColumns(byte[] pixels, int width, int height)
    {
        int x;
        int bytesPerPixel = pixels.Length / (width * height);

        int y, z;

        byte tmp = 0;
        int left = 0;
        int right = 0;

        int rowBytes = width * bytesPerPixel;
        for (y = 0; y < height; y++) //loop for vertically
        {
            int top = y * rowBytes;

            for (x = 0; x < width / 2; x++) //loop for horizontally
            {
                int mirrorX = width - x - 1;
                for (z = 0; z < bytesPerPixel; z++) //loop for RGB data
                {
                    left = top + x * bytesPerPixel + z;
                    right = top + mirrorX * bytesPerPixel + z;

                    // swap left and right
                    tmp = pixels[left];
                    pixels[left] = pixels[right];
                    pixels[right] = tmp;
                }
            }
        }
    }

    /// <summary>
    /// With firstChannelOnly false, the bitmap's byte array is returned as is, with all channels.
    /// With true, TransposePixels reduces it to one byte per pixel, taken from the first byte of
    /// each pixel.
    /// </summary>
    public static byte[] GetPixelBytes(SKBitmap bitmap, bool firstChannelOnly)
    {
        byte[] gray = bitmap.Bytes;

        if (firstChannelOnly == false)
            return gray;

        return TransposePixels(bitmap.Width, bitmap.Height, bitmap.BytesPerPixel, gray);
    }

    /// <summary>
    /// Keeps the row-major layout and writes one byte per pixel into a width*height array. Pixel
    /// (i, j) is read at i*pixelsize + j*width*pixelsize and written at i + j*width. Example: width
    /// 4, pixelsize 4, pixel (1,2) reads input[36] and writes output[9]. Input rows must be packed
    /// with no padding.
    /// </summary>
    public static byte[] TransposePixels(int width, int height, int pixelsize, byte[] input)
    {
        byte[] output = new byte[width * height];

        int offsetx = width * pixelsize;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int offset = i * pixelsize + j * offsetx;
                int result = i + j * width;
                output[result] = input[offset];
            }
        }
        return output;
    }

    /// <summary>
    /// Turns each gray byte into four bytes: the value three times, then alpha, so the output is
    /// four times as long. Example: {10} with alpha 255 gives {10,10,10,255}. The order of the
    /// three colour bytes makes no difference because they are equal.
    /// </summary>
    public static byte[] ExpandGrayToRgba(byte[] input, byte alpha)
    {
        byte[] output = new byte[input.Length * 4];
        for (int i = 0; i < input.Length; i++)
        {
            byte value = input[i];
            output[i * 4] = value;
            output[i * 4 + 1] = value;  // Duplicate value for the second and third channel
            output[i * 4 + 2] = value;
            output[i * 4 + 3] = alpha;
        }
        return output;
    }

    /// <summary>
    /// Wraps the caller's array as the bitmap's pixel memory. The array is pinned, its address goes
    /// to InstallPixels with the row bytes from the image info, and the release delegate frees the
    /// handle when the bitmap gives up the pixels. Until then the array is pinned and shared with
    /// the bitmap. It must hold at least height * RowBytes bytes for the chosen colour type.
    /// </summary>
    public static SKBitmap CreateBitmapFromPixels(byte[] input, int width, int height, SKColorType? colorType)
    {
        SKBitmap bmp = new SKBitmap();
        var handle = GCHandle.Alloc(input, GCHandleType.Pinned);

        // A null colour type falls back to SKImageInfo.PlatformColorType, the same default
        // CreateBlankBitmap uses.
        colorType ??= SKImageInfo.PlatformColorType;
        var unpremulInfo = new SKImageInfo(width, height, colorType.Value, SKAlphaType.Unpremul);
        bmp.InstallPixels(unpremulInfo, handle.AddrOfPinnedObject(), unpremulInfo.RowBytes, delegate (IntPtr address, object context)
        {
            handle.Free();
        }, null);
        return bmp;
    }

    /// <summary>
    /// Uses the same pinning scheme as CreateBitmapFromPixels but keeps the bitmap's current Info,
    /// so the array must match the bitmap's size and colour type. The bool returned is
    /// InstallPixels' result.
    /// </summary>
    public static bool InstallPixelBuffer(this SKBitmap bitmap, byte[] pixels)
    {
        var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);

        return bitmap.InstallPixels(
            bitmap.Info, handle.AddrOfPinnedObject(), bitmap.Info.RowBytes,
            delegate (IntPtr address, object context)
            {
                handle.Free();
            }, null);
    }

    /// <summary>
    /// Builds a new Bgra8888 bitmap from the pixel bytes. Each pixel's three colour bytes become
    /// 0.3*byte2 + 0.59*byte1 + 0.11*byte0, where bytes 2, 1 and 0 hold red, green and blue in
    /// Bgra8888, and the fourth byte is kept. Example: B 0, G 0, R 255 gives 76.5, truncated to 76.
    /// The loop steps four bytes per pixel, and the new bitmap is backed by the array GetPixelBytes
    /// returned.
    /// </summary>
    public static SKBitmap ToGrayscale(this SKBitmap bitmap)
    {
        int j;
        byte[] pixels = GetPixelBytes(bitmap, false);
        for (j = 0; j < pixels.Length / 4; j++)
        {
            byte gray = (byte)(0.3f * pixels[j * 4 + 2] + 0.59f * pixels[j * 4 + 1] + 0.11 * pixels[j * 4]);
            pixels[j * 4] = gray;
            pixels[j * 4 + 1] = gray;
            pixels[j * 4 + 2] = gray;
        }
        return CreateBitmapFromPixels(pixels, bitmap.Width, bitmap.Height, SKColorType.Bgra8888);
    }

    /// <summary>
    /// Moves each colour channel toward 255 by the coefficient: 100 with 0.5 gives 100 + (int)(155
    /// * 0.5) = 177. A coefficient of 0 keeps the colour and 1 gives white; ClampChannel catches
    /// results outside 0..255. The three-argument constructor makes the result opaque whatever the
    /// input alpha.
    /// </summary>
    public static SKColor Lighten(SKColor color, float lighteningCoefficient)
    {
        // skip alpha
        int r = color.Red + (int)((255 - color.Red) * lighteningCoefficient);
        int g = color.Green + (int)((255 - color.Green) * lighteningCoefficient);
        int b = color.Blue + (int)((255 - color.Blue) * lighteningCoefficient);
        SKColor final = new SKColor((byte)ClampChannel(r), (byte)ClampChannel(g), (byte)ClampChannel(b));
        return final;
    }

    /// <summary>
    /// Adds one offset to R, G and B and clamps each to 0..255: (250,10,128) with +20 gives
    /// (255,30,148). Negative offsets darken. The result is opaque. Brighten below runs the same
    /// arithmetic as an extension method.
    /// </summary>
    public static SKColor OffsetChannels(SKColor color, int offset)
    {
        // skip alpha
        int r = color.Red + offset;
        int g = color.Green + offset;
        int b = color.Blue + offset;
        SKColor final = new SKColor((byte)ClampChannel(r), (byte)ClampChannel(g), (byte)ClampChannel(b));
        return final;
    }

    public static SKColor Brighten(this SKColor color, int offset)
    {
        // skip alpha
        int r = color.Red + offset;
        int g = color.Green + offset;
        int b = color.Blue + offset;
        SKColor final = new SKColor((byte)ClampChannel(r), (byte)ClampChannel(g), (byte)ClampChannel(b));
        return final;
    }

    /// <summary>
    /// Red follows value * 255 and green follows 255 - value * 255, each passed through
    /// MathUtil.ClampValue with bounds 0 and 255. Blue is always 0 and alpha 255.
    /// </summary>
    public static SKColor ScoreToColor(float value)
    {
        // Example: 0.25 gives red (byte)63.75 = 63 and green (byte)191.25 = 191. Scores run from
        // pure green at 0, through equal red and green at 0.5, to pure red at 1.
        float green = MathUtil.ClampValue(255f - value * 255f, 0f, 255f);
        return new SKColor((byte)MathUtil.ClampValue(value * 255f, 0f, 255f), (byte)green, (byte)0, 255);
    }

    /// <summary>
    /// Linear blend in which factor weights the first colour. Factor 0.25 with reds 200 and 40
    /// gives 50 + 30 = 80. The byte casts truncate each channel, and alpha is always 255.
    /// </summary>
    public static SKColor BlendColors(float factor, SKColor first, SKColor second)
    {
        float r = (factor * first.Red + (1f - factor) * second.Red);
        float g = (factor * first.Green + (1f - factor) * second.Green);
        float b = (factor * first.Blue + (1f - factor) * second.Blue);
        return new SKColor((byte)r, (byte)g, (byte)b, 255);
    }

    /// <summary>
    /// Keeps the byte casts in the colour helpers from wrapping: 300 becomes 255 instead of
    /// (byte)300 = 44, and -5 becomes 0.
    /// </summary>
    public static int ClampChannel(int value)
    {
        if (value < 0)
            return 0;
        if (value > 255)
            return 255;
        return value;
    }

    /// <summary>
    /// Packs the colour as 0xAARRGGBB. An alpha of 128 or more sets the sign bit, so opaque red
    /// 0xFFFF0000 is the int -65536.
    /// </summary>
    public static int ToArgb(this SKColor color)
    {
        return color.Alpha << 24 | color.Red << 16 | color.Green << 8 | color.Blue;
    }

    /// <summary>
    /// Each byte cast keeps only the low 8 bits after its shift, so -65536 unpacks to alpha 255,
    /// red 255, green 0, blue 0. This reverses ToArgb.
    /// </summary>
    public static SKColor FromArgb(int value)
    {
        byte r = (byte)(value >> 16);

        byte g = (byte)(value >> 8);

        byte b = (byte)(value >> 0);

        SKColor c = new SKColor(r, g, b, (byte)(value >> 24));
        return c;
    }

    /// <summary>
    /// Null or empty text becomes opaque light gray. A seven-character "#RRGGBB" string gets FF
    /// inserted after the '#', so it parses as opaque; Replace acts on every '#' in the string. The
    /// colour returned is whatever TryParse writes to its out argument.
    /// </summary>
    public static SKColor ParseColor(this String text)
    {
        if (String.IsNullOrEmpty(text))
            text = "#FFD3D3D3";
        if (text.Length.Equals(7)) //Version compatibility
            text = text.Replace("#", "#FF");
        SKColor color = SKColors.LightGray;
        SKColor.TryParse(text, out color);
        return color;
    }

    /// <summary>
    /// Takes saturation and value straight from the channel maximum and minimum, takes the hue from
    /// SKColor.Hue, and turns the hue 180 degrees modulo 360. S and V are scaled to the 0..100
    /// range FromHsv expects. Example: (255,0,0) has hue 0, s 1, v 1, giving hue 180, which is
    /// (0,255,255). For black, max is 0, so s is 0.
    /// </summary>
    public static SKColor ComplementaryHsv(SKColor color)
    {
        int max = Math.Max(color.Red, Math.Max(color.Green, color.Blue));
        int min = Math.Min(color.Red, Math.Min(color.Green, color.Blue));

        float h = color.Hue;
        float s = max == 0 ? 0f : 1f - (float)min / (float)max;
        float v = max / 255f;
        return SKColor.FromHsv((h + 180) % 360f, s * 100f, v * 100f);
    }

    /// <summary>
    /// A negative width or height returns null; zero is allowed. Fractional sizes are truncated.
    /// Pixels use PlatformColorType with unpremultiplied alpha.
    /// </summary>
    public static SKBitmap CreateBlankBitmap(float width, float height)
    {
        if (width < 0f || height < 0f)
            return null;

        return new SKBitmap((int)width, (int)height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
    }

    /// <summary>
    /// Each byte divided by 255 already lies in 0..1, so the clamps only hold that range: 128 gives
    /// about 0.502.
    /// </summary>
    public static Vector4 ToNormalizedRgba(this SKColor color)
    {
        float r = MathUtil.ClampValue(color.Red / 255f, 0f, 1f);
        float g = MathUtil.ClampValue(color.Green / 255f, 0f, 1f);
        float b = MathUtil.ClampValue(color.Blue / 255f, 0f, 1f);
        float a = MathUtil.ClampValue(color.Alpha / 255f, 0f, 1f);

        return new(r, g, b, a);
    }

    /// <summary>
    /// The alpha argument is passed through as given, without clamping or scaling.
    /// </summary>
    public static Vector4 ToNormalizedRgba(this SKColor color, float alpha)
    {
        float r = MathUtil.ClampValue(color.Red / 255f, 0f, 1f);
        float g = MathUtil.ClampValue(color.Green / 255f, 0f, 1f);
        float b = MathUtil.ClampValue(color.Blue / 255f, 0f, 1f);

        return new(r, g, b, alpha);
    }

    public static Vector33 ToNormalizedRgb(this SKColor color)
    {
        float r = MathUtil.ClampValue(color.Red / 255f, 0f, 1f);
        float g = MathUtil.ClampValue(color.Green / 255f, 0f, 1f);
        float b = MathUtil.ClampValue(color.Blue / 255f, 0f, 1f);

        return new(r, g, b);
    }

    /// <summary>
    /// Returns the ink bounds of the text relative to a baseline origin at (0,0). Top is negative
    /// above the baseline, so MidY is usually negative, and drawing at y - MidY centres the ink on
    /// y. Alignment is fixed to Left so the bounds do not shift with alignment.
    /// </summary>
    public static SKRect MeasureTextBounds(SKFont font, string text)
    {
        SKRect bounds = default;
        using (var paint = new SKPaint(font))
        {
            paint.TextAlign = SKTextAlign.Left;
            paint.MeasureText(text, ref bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Predicts the size DrawWrappedText would report, without drawing. Paragraphs are split on
    /// "\n\r", "\r\n" and "\r" only, so a bare "\n" stays inside a paragraph. The width of "M"
    /// serves as the space width. Height starts at TextSize, the first baseline, and grows by
    /// FontSpacing for each wrap and each paragraph end.
    /// </summary>
    public static SKSize MeasureWrappedText(SKFont font, string text, float maxWidth)
    {
        using (var paint = new SKPaint(font))
        {
            paint.TextAlign = SKTextAlign.Left;
            var spaceWidth = paint.MeasureText("M");
            float lineWidth = 0f;
            float lastLineWidth = 0f;
            float height = paint.TextSize;
            var lineSpacing = paint.FontSpacing;
            int lines = 0;
            var paragraphs = text.Split(new[] { "\n\r", "\r\n", "\r" }, StringSplitOptions.None);
            foreach (var paragraph in paragraphs)
            {
                var words = paragraph.Split(' ');
                if (ColorPalette.IsCjkFont)
                    words = FilterAndAdjustStringForCJKWidth(words, maxWidth);
                foreach (var word in words)
                {
                    float wordWidth = paint.MeasureText(word);
                    // A word that does not fit the remaining width starts a new line. The test is
                    // also true on an empty line when the word alone is wider than maxWidth, which
                    // adds a line height before that word.
                    if (wordWidth > maxWidth - lineWidth)
                    {
                        height += lineSpacing;
                        lines++;//line break
                        lastLineWidth = lineWidth;
                        lineWidth = 0f;
                    }
                    // The running width adds a space after every word, so lastLineWidth is one
                    // space wider than the words themselves.
                    lineWidth += wordWidth + spaceWidth;
                }
                height += lineSpacing;
                lines++;
                lastLineWidth = lineWidth;
                lineWidth = 0f;
            }
            // Example: one 30-wide word, "M" 10 wide, TextSize 12, FontSpacing 14 and maxWidth
            // 100. Height is 12 + 14 = 26, minus 7 gives 19; lastLineWidth is 40, below 80, so the
            // width is 50 and the size is (50, 19).
            if (height > lineSpacing)
                height -= (lineSpacing / 2f);//Due to the rendering process, we need to remove apart of the extra spacing added for multiple lines

            float resultWidth = maxWidth;
            // Only text that is a single line in a single paragraph shrinks to lastLineWidth + 10,
            // and only when it falls more than 20 short of maxWidth. Anything else reports the
            // full maxWidth.
            if (lines == 1 && paragraphs.Length == 1 && lastLineWidth < maxWidth - 20)//Only 1 line, no need to expand beyond the text boundaries
                resultWidth = lastLineWidth + 10;

            return new SKSize(resultWidth, height);
        }
    }

    /// <summary>
    /// When ColorPalette.FontHandler is set, each word is replaced by the strings its call returns. After
    /// that, any piece longer than maxLength characters is cut into chunks of maxLength. For
    /// example, with maxLength 4, "abcdefghij" becomes "abcd", "efgh" and "ij".
    /// </summary>
    static string[] FilterAndAdjustStringForCJKWidth(string[] input, float maxWidth)
    {
        if (ColorPalette.FontHandler != null)
        {
            List<string> splitWords = new List<string>();
            foreach (var inputstr in input)
            {
                // Words may return several pieces for one word; the pieces replace the space-split
                // words in order.
                var str = ColorPalette.FontHandler?.Words(inputstr);
                splitWords.AddRange(str);
            }
            input = splitWords.ToArray();
        }

        // maxLength is maxWidth divided by ColorPalette.FontSize, truncated, and never below 1.
        var maxLength = Math.Max(1, (int)(maxWidth / ColorPalette.FontSize));
        // Example: maxWidth 100 with ColorPalette.FontSize 16 gives maxLength 6, so a 13-character
        // word is cut into pieces of 6, 6 and 1 characters.
        List<string> result = new List<string>();
        foreach (var t in input)
        {
            if (t.Length <= maxLength)
            {
                result.Add(t);
                continue;
            }
            // Each chunk takes maxLength characters, except the last, which Math.Min limits to
            // what remains.
            for (int start = 0; start < t.Length; start += maxLength)
                result.Add(t.Substring(start, Math.Min(maxLength, t.Length - start)));
        }
        return result.ToArray();
    }

    /// <summary>
    /// Wraps the text greedily, draws it inside rect and returns a size built by the same final
    /// rules as MeasureWrappedText. Paragraphs and words are split as in MeasureWrappedText, with
    /// CJK chunking at rect.Width. Each paragraph is laid out into lines before drawing so that
    /// each line's width is known for alignment; the paint stays left-aligned, and al only sets
    /// where each line starts.
    /// </summary>
    public static SKSize DrawWrappedText(this SKCanvas canvas, SKFont font, string text, SKRect rect, SKColor color, SKTextAlign al)
    {
        float maxwidth = rect.Width;
        using (SKPaint paint = new SKPaint(font))
        {
            paint.TextAlign = SKTextAlign.Left;
            paint.Color = color;
            var spaceWidth = paint.MeasureText("M");
            float x = 0f;
            float lastLineWidth = 0f;
            // y starts as the first baseline, TextSize below rect.Top, and each drawn line moves
            // it down by FontSpacing.
            float y = paint.TextSize;
            var lineSpacing = paint.FontSpacing;
            int lines = 0;
            var paragraphs = text.Split(new[] { "\n\r", "\r\n", "\r" }, StringSplitOptions.None);
            foreach (var t in paragraphs)
            {
                var linestr = t.Split(' ');
                if (ColorPalette.IsCjkFont)
                    linestr = FilterAndAdjustStringForCJKWidth(linestr, rect.Width);

                float[] wordWidths = new float[linestr.Length];
                for (int i = 0; i < linestr.Length; i++)
                    wordWidths[i] = paint.MeasureText(linestr[i]);

                var textLines = new List<TextLine>();

                var current = new TextLine();
                for (int i = 0; i < linestr.Length; ++i)
                {
                    // A word joins the current line when the line is empty or when the line width
                    // plus the word and a space stays strictly under maxwidth. Because an empty
                    // line always accepts a word, an overlong word gets a line of its own and
                    // overflows instead of looping forever.
                    if (current.Words.Count == 0 || (current.Width + wordWidths[i] + spaceWidth) < maxwidth)
                    {
                        //The next word fits within the maximum line width
                        current.Width += wordWidths[i];
                        // Spaces are counted only between words, so line.Width leaves out a
                        // trailing space; the alignment offsets below rely on this.
                        if (current.Words.Count > 0)
                            current.Width += spaceWidth;

                        current.Words.Add(linestr[i]);
                        current.WordWidths.Add(wordWidths[i]);
                    }
                    else
                    {
                        textLines.Add(current);
                        current = new TextLine();//Start new line
                        // Closes the full line and steps i back so the same word is tried again on
                        // the new empty line, where the first rule always accepts it.
                        i--;
                    }
                }

                // An empty paragraph splits into one empty word, so it still makes one line and
                // moves y down.
                if (current.Words.Count > 0)
                    textLines.Add(current);

                foreach (var line in textLines)
                {
                    x = 0f;
                    // Right alignment starts at maxwidth - line.Width and centre at half that
                    // slack. Example: maxwidth 200 and a 120-wide line give x 80 for right and 40
                    // for centre.
                    if (al == SKTextAlign.Right)
                        x = maxwidth - line.Width;
                    else if (al == SKTextAlign.Center)
                        x = 0.5f * (maxwidth - line.Width);

                    for (int i = 0; i < line.Words.Count; ++i)
                    {
                        canvas.DrawText(line.Words[i], (x + rect.Left), (y + rect.Top), paint);
                        x += line.WordWidths[i] + spaceWidth;
                    }
                    y += lineSpacing;
                    lines++;
                    // x is taken after the last word, so lastLineWidth includes the alignment
                    // offset and one trailing space.
                    lastLineWidth = x;//Store the line width
                }
            }
            // Applies the same half-spacing trim and single-short-line width rule as
            // MeasureWrappedText, so both methods report sizes the same way.
            if (y > lineSpacing)
                y -= (lineSpacing / 2f);//Due to the rendering process, we need to remove apart of the extra spacing added for multiple lines

            float lineWidth = maxwidth;
            if (lines == 1 && paragraphs.Length == 1 && lastLineWidth < maxwidth - 20)//Only 1 line, no need to expand beyond the text boundaries
                lineWidth = lastLineWidth + 10;

            return new SKSize(lineWidth, y);
        }
    }

    /// <summary>
    /// Looks for the largest font size that fits. It starts at 1.1 * rect.Height and drops 1 point
    /// per try until the text bounds fit within rect minus padding in both width and height, then
    /// draws the text centred. Example: rect height 40 makes the first try 44. Each rejected SKFont
    /// is disposed before it is replaced, and the last one after drawing.
    /// </summary>
    public static void DrawFittedText(this SKCanvas canvas, string text, SKFont font, SKColor color, SKRect rect, int padding, bool antialias)//Fit the text into a given area
    {
        float size = rect.Height * 1.1f;
        SKFont fitted = new SKFont(font.Typeface, size);
        while (true)
        {
            var bounds = MeasureTextBounds(fitted, text);
            if (bounds.Width <= (rect.Width - padding))
            {
                bounds = MeasureTextBounds(fitted, text);
                if (bounds.Height <= (rect.Height - padding))
                    break;
            }
            size--;
            fitted.Dispose();
            // Every retry takes its typeface from ColorPalette.ResolveFont(text), not from font. The
            // caller's font is only read and never disposed here.
            fitted = new SKFont(ColorPalette.ResolveFont(text).Typeface, size);
        }

        using (SKPaint paint = new SKPaint(fitted))
        {
            paint.Color = color;
            paint.IsAntialias = antialias;
            paint.TextAlign = SKTextAlign.Center;

            // Centre alignment puts the text's horizontal centre at rect.MidX, and subtracting
            // MidY moves the centre of the ink to rect.MidY.
            var textSize = MeasureTextBounds(fitted, text);
            canvas.DrawText(text, rect.MidX, rect.MidY - textSize.MidY, fitted, paint);
        }

        fitted.Dispose();
    }

    /// <summary>
    /// Centres the ink width horizontally and sets the baseline so that a block textHeight tall
    /// sits centred vertically: top 0, height 40 and textHeight 12 give a baseline of 40 - 14 = 26.
    /// Taking the larger of TextSize and the ink height keeps the baseline where full-height text
    /// would put it when the ink is shorter.
    /// </summary>
    public static void DrawCenteredText(this SKCanvas canvas, SKRect rect, string text, SKFont font, SKPaint paint)
    {
        SKRect bounds = MeasureTextBounds(font, text);
        var textHeight = Math.Max(paint.TextSize, bounds.Height);
        var x = (rect.Left + (rect.Width - bounds.Width) / 2f);
        var y = rect.Bottom - (rect.Height - textHeight) / 2f;
        canvas.DrawText(text, x, y, font, paint);
    }

    /// <summary>
    /// Builds one closed polygon inside rect: the left side goes top, middle, bottom, then the
    /// right side goes bottom, middle, top. By default the left middle point is pushed in by
    /// tipWidth to make a notch, and the right side forms a point at the edge with its corners
    /// pulled in by tipWidth. flatLeft and flatRight replace a side with a straight edge. Example:
    /// 100x20 rect, tip 10, inset 0 gives left (0,0),(10,10),(0,20) and right
    /// (90,20),(100,10),(90,0).
    /// </summary>
    public static void DrawPointer(this SKCanvas canvas, SKRect rect, SKColor color, float tipWidth, float inset, bool flatLeft, bool flatRight)
    {
        using (SKPaint paint = new SKPaint())
        {
            paint.Color = color;
            paint.Style = SKPaintStyle.Fill;
            paint.IsAntialias = true;
            var height = rect.Height;
            var width = rect.Width;

            SKPoint[] leftPoints = new SKPoint[] { (new SKPoint(inset, inset)), (new SKPoint(tipWidth + inset, height / 2f)), (new SKPoint(inset, height - inset)) };
            if (flatLeft)
                leftPoints = new SKPoint[] { (new SKPoint(inset, inset)), (new SKPoint(inset, height - inset)) };

            SKPoint[] rightPoints = new SKPoint[] { (new SKPoint(width - tipWidth - inset, height - inset)), (new SKPoint(width - inset, height / 2f)), (new SKPoint(width - tipWidth - inset, inset)) };
            if (flatRight)
                rightPoints = new SKPoint[] { (new SKPoint(width - inset, height - inset)), (new SKPoint(width - inset, inset)) };

            var points = new SKPoint[rightPoints.Length + leftPoints.Length];

            int pos = 0;
            foreach (var t in leftPoints)
            {
                points[pos].X = t.X + rect.Left;
                points[pos].Y = t.Y + rect.Top;
                pos++;
            }

            foreach (var t in rightPoints)
            {
                points[pos].X = t.X + rect.Left;
                points[pos].Y = t.Y + rect.Top;
                pos++;
            }

            // OffsetPolygon reads CurveOffsetType from the shared settings, so the type is set to
            // Rounded only for this call and restored at once. The offset polygon then replaces
            // points.
            if (inset > 0)
            {
                var offsetType = SceneState.GetSettings().CurveOffsetType;
                SceneState.GetSettings().CurveOffsetType = pelleria.CurveOffsetType.Rounded;
                var offsetPoints = GeometryHelpers2.OffsetPolygon(points.Select(msg => new Vector2(msg.X, msg.Y)).ToList(), inset);
                SceneState.GetSettings().CurveOffsetType = offsetType;
                points = offsetPoints.Select(p => new SKPoint(p.X, p.Y)).ToArray();
            }
            var path = new SKPath();
            path.AddPoly(points);
            canvas.DrawPath(path, paint);
        }
    }

    /// <summary>
    /// Encodes as JPEG at quality 100. FileMode.Create replaces any existing file at that path.
    /// </summary>
    public static void SaveAsJpeg(this SKBitmap bitmap, string fileName)
    {
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            bitmap.Encode(SKEncodedImageFormat.Jpeg, 100).SaveTo(stream);
        }
    }

    /// <summary>
    /// Writes the same quality-100 JPEG to the caller's stream and leaves the stream open.
    /// </summary>
    public static void WriteJpegTo(this SKBitmap bitmap, Stream stream)
    {
        bitmap.Encode(SKEncodedImageFormat.Jpeg, 100).SaveTo(stream);
    }

    /// <summary>
    /// Compares HSL lightness on the 0..1 scale GetLightness returns, so white and black differ by
    /// 1. A difference equal to the threshold counts as different.
    /// </summary>
    public static bool IsLightnessDifferent(SKColor first, SKColor second, float threshold)
    {
        var firstLightness = GetLightness(first);
        var secondLightness = GetLightness(second);

        return (Math.Abs(firstLightness - secondLightness) >= threshold);
    }

    /// <summary>
    /// Renders the text into a new bitmap that is 20 px wider and 10 px taller than its ink bounds,
    /// fills the background and centres the text both ways. The font's Size is set to fontSize
    /// while measuring and drawing, and the paint built from the font uses that size; the old size
    /// is put back at the end.
    /// </summary>
    public static SKBitmap RenderTextImage(string text, SKFont font, float fontSize, SKColor backColor, SKColor textColor, float borderWidth, bool antialiasingon)
    {
        var prev_font_size = font.Size;
        font.Size = fontSize;

        var textsize = MeasureTextBounds(font, text);
        int width = (int)textsize.Width + 20;
        int height = (int)textsize.Height + 10;

        var bitmap = CreateBlankBitmap(width, height);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(backColor);

            using (var textPaint = new SKPaint(font))
            {
                textPaint.IsAntialias = antialiasingon;
                textPaint.TextAlign = SKTextAlign.Center;
                textPaint.Color = textColor;
                canvas.DrawText(text, (width / 2), height / 2 - textsize.MidY, textPaint);
            }

            // A positive borderWidth strokes a rectangle in the text colour along the bitmap's
            // edges, from 0 to Width-1 and Height-1.
            if (borderWidth > 0f)
            {
                using (var borderPaint = new SKPaint())
                {
                    borderPaint.IsAntialias = antialiasingon;
                    borderPaint.StrokeWidth = borderWidth;
                    borderPaint.Color = textColor;
                    borderPaint.Style = SKPaintStyle.Stroke;
                    canvas.DrawRect(0f, 0f, bitmap.Width - 1f, bitmap.Height - 1f, borderPaint);
                }
            }
        }

        font.Size = prev_font_size;

        return bitmap;
    }

    /// <summary>
    /// The label box has its left edge at x, is centred vertically on y and pads the text by 4 on
    /// each side. Example: 50x10 bounds at x 0, y 20 give the rect (0,11)-(58,29). The corner
    /// radius is capped at half the text height.
    /// </summary>
    public static void DrawLabel(this SKCanvas canvas, string text, float x, float y, float radius, SKFont font, SKColor textColor, SKColor backColor)
    {
        var textBounds = MeasureTextBounds(font, text);
        var padding = 4f;//The label's border padding offset, in this case 4 (Top, Left, Bottom, Right)
        var textLabelRect = new SKRect(x, y - textBounds.Height / 2 - padding, x + textBounds.Width + 2 * padding, y + textBounds.Height / 2 + padding);
        var cornerRadius = System.Math.Min(radius, (textBounds.Height / 2));
        using (SKPaint backPaint = new SKPaint(font))
        {
            backPaint.IsAntialias = true;
            backPaint.Color = backColor;
            backPaint.Style = SKPaintStyle.Fill;
            canvas.DrawRoundRect(textLabelRect, cornerRadius, cornerRadius, backPaint);
        }
        using (SKPaint textPaint = new SKPaint(font))
        {
            textPaint.IsAntialias = true;
            textPaint.Color = textColor;
            textPaint.TextAlign = SKTextAlign.Left;
            // The text starts at x + padding, and a baseline at y - MidY centres the ink on y.
            canvas.DrawText(text, x + padding, y - textBounds.MidY, textPaint);
        }
    }

    /// <summary>
    /// Works like DrawLabel but centres both the box and the text on (x, y) horizontally as well. A
    /// labelPadding above 0 replaces the default 4, and the text is centre-aligned at x.
    /// </summary>
    public static void DrawPaddedLabel(this SKCanvas canvas, string text, float x, float y, float radius, SKFont font, SKColor textColor, SKColor backColor, float labelPadding)
    {
        var textBounds = MeasureTextBounds(font, text);
        var padding = 4f;//The label's border padding offset, in this case 4 (Top, Left, Bottom, Right)
        if (labelPadding > 0)
            padding = labelPadding;
        var textLabelRect = new SKRect(x - textBounds.Width / 2 - padding, y - textBounds.Height / 2 - padding, x + textBounds.Width / 2 + padding, y + textBounds.Height / 2 + padding);
        var cornerRadius = System.Math.Min(radius, (textBounds.Height / 2));
        using (SKPaint backPaint = new SKPaint(font))
        {
            backPaint.IsAntialias = true;
            backPaint.IsAntialias = true;
            backPaint.Color = backColor;
            backPaint.Style = SKPaintStyle.Fill;
            canvas.DrawRoundRect(textLabelRect, cornerRadius, cornerRadius, backPaint);
        }
        using (SKPaint textPaint = new SKPaint(font))
        {
            textPaint.Color = textColor;
            textPaint.TextAlign = SKTextAlign.Center;
            canvas.DrawText(text, x, y - textBounds.MidY, textPaint);
        }
    }

    /// <summary>
    /// Fills a rounded rectangle sized from the canvas's current local clip. It starts 1 px from
    /// the origin and, since DrawRoundRect takes width and height, ends at Width-2 and Height-2.
    /// Its position is measured from the origin, not from bounds.Left or bounds.Top.
    /// </summary>
    public static void FillRoundedFrame(this SKCanvas canvas, SKColor color, float radius)
    {
        SKRect bounds = canvas.LocalClipBounds;
        float cornerRadius = Math.Min(radius, bounds.Height / 2f);
        using (SKPaint paint = new SKPaint())
        {
            paint.IsAntialias = true;
            paint.Color = color;
            paint.Style = SKPaintStyle.Fill;
            canvas.DrawRoundRect(1f, 1f, bounds.Width - 3f, bounds.Height - 3f, cornerRadius, cornerRadius, paint);
        }
    }

    /// <summary>
    /// Stretches the whole source onto width x height with high-quality filtering, so the aspect
    /// ratio is not kept. A new bitmap is returned and the source is left as it is.
    /// </summary>
    public static SKBitmap ResizeBitmap(SKBitmap source, int width, int height)
    {
        SKRect sourceRect = new SKRect(0f, 0f, source.Width, source.Height);
        SKRect destRect = new SKRect(0f, 0f, width, height);
        SKBitmap result = CreateBlankBitmap(width, height);
        using (var canvas = new SKCanvas(result))
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.FilterQuality = SKFilterQuality.High;
                canvas.DrawBitmap(source, sourceRect, destRect, paint);
            }
        }
        return result;
    }

    public static SKBitmap ResizeToSize(this SKBitmap source, int width, int height)
    {
        return ResizeBitmap(source, width, height);
    }

    /// <summary>
    /// Keeps the aspect ratio: height = source.Height * width / source.Width, so 400x300 scaled to
    /// width 200 gives 150. CreateBlankBitmap truncates a fractional height.
    /// </summary>
    public static SKBitmap ScaleToWidth(SKBitmap source, int width)
    {
        float height = (float)(source.Height * width) / (float)source.Width;
        SKRect sourceRect = new SKRect(0f, 0f, source.Width, source.Height);
        SKRect destRect = new SKRect(0f, 0f, width, height);
        SKBitmap result = CreateBlankBitmap(width, height);
        using (var canvas = new SKCanvas(result))
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.FilterQuality = SKFilterQuality.High;
                canvas.DrawBitmap(source, sourceRect, destRect, paint);
            }
        }
        return result;
    }

    /// <summary>
    /// Scales the source by one factor so that it covers the whole target, centres it, and lets the
    /// excess fall outside the canvas.
    /// </summary>
    public static SKBitmap CropToFill(SKBitmap source, int width, int height)
    {
        SKBitmap result = CreateBlankBitmap(width, height);
        float sourceWidth = source.Width;
        float targetWidth = width;
        float sourceHeight = source.Height;
        float targetHeight = height;
        using (var canvas = new SKCanvas(result))
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.FilterQuality = SKFilterQuality.High;
                SKRect destRect = SKRect.Empty;
                // When the source is wider in ratio, it is matched to the target height and
                // centred horizontally with a negative left. Example: 400x200 into 100x100
                // compares 2 > 1, draws 200x100 at left -50, and cuts 50 px from each side.
                // Otherwise it is matched to the width and centred vertically.
                if (sourceWidth / sourceHeight > targetWidth / targetHeight)
                {
                    sourceWidth = targetHeight / sourceHeight * sourceWidth;
                    sourceHeight = targetHeight;
                    float left = targetWidth / 2f - sourceWidth / 2f;
                    destRect = SKRect.Create(left, 0f, sourceWidth, sourceHeight);
                }
                else
                {
                    sourceHeight = targetWidth / sourceWidth * sourceHeight;
                    sourceWidth = targetWidth;
                    float top = targetHeight / 2f - sourceHeight / 2f;
                    destRect = SKRect.Create(0f, top, sourceWidth, sourceHeight);
                }
                canvas.DrawBitmap(source, destRect, paint);
            }
        }
        return result;
    }

    /// <summary>
    /// Finds the minimum and maximum of three ints. When the third value is above the current
    /// maximum it cannot also be below the minimum, so the method returns early.
    /// </summary>
    private static void GetMinMax(out int min, out int max, int first, int second, int third)
    {
        if (first <= second)
        {
            max = second;
            min = first;
        }
        else
        {
            max = first;
            min = second;
        }
        if (third > max)
        {
            max = third;
            return;
        }
        if (third < min)
            min = third;
    }

    /// <summary>
    /// HSL lightness: (max + min) / 2 on the 0..255 scale, divided by 255, which is the same as
    /// dividing the sum by 510. (255,0,0) gives 0.5, white 1 and black 0. The order of channels
    /// passed to GetMinMax does not matter.
    /// </summary>
    public static float GetLightness(SKColor color)
    {
        int min, max;
        GetMinMax(out min, out max, color.Red, color.Blue, color.Green);
        return (max + min) / 510f;
    }

    /// <summary>
    /// Draws a box in 2:1 isometric view with its front bottom corner at (x, y). The left and right
    /// edges rise half a unit for each unit of depth, and height lifts the top face. topBack is
    /// topFront moved by both depth vectors. Example: x 100, y 100, both depths 20, height 30 give
    /// bottomLeft (80,90), topFront (100,70) and topBack (100,50).
    /// </summary>
    public static void DrawIsometricBlock(this SKCanvas canvas, SKColor color, float x, float y, float leftDepth, float rightDepth, float height, bool filled)
    {
        SKPoint bottomLeft = new SKPoint(x - leftDepth, y - 0.5f * leftDepth);
        SKPoint topLeft = new SKPoint(x - leftDepth, y - 0.5f * leftDepth - height);
        SKPoint bottomRight = new SKPoint(x + rightDepth, y - 0.5f * rightDepth);
        SKPoint topRight = new SKPoint(x + rightDepth, y - 0.5f * rightDepth - height);
        SKPoint bottomFront = new SKPoint(x, y);
        SKPoint topFront = new SKPoint(x, y - height);
        SKPoint topBack = new SKPoint(x - leftDepth + rightDepth, y - height - 0.5f * (rightDepth + leftDepth));

        var leftFace = new SKPath();
        leftFace.AddPoly(new[] { topLeft, topFront, bottomFront, bottomLeft });
        var rightFace = new SKPath();
        rightFace.AddPoly(new[] { bottomFront, topFront, topRight, bottomRight });
        var topFace = new SKPath();
        topFace.AddPoly(new[] { topFront, topLeft, topBack, topRight });

        if (filled)
        {
            SKColor baseColor = color;
            // Filled faces are shaded by shifting the colour: left +20, right unchanged, top -20.
            // All three paths are disposed at the end in either branch.
            SKColor lightColor = OffsetChannels(baseColor, 20);
            SKColor darkColor = OffsetChannels(baseColor, -20);
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Style = SKPaintStyle.Fill;
                paint.Color = lightColor;
                canvas.DrawPath(leftFace, paint);
                paint.Color = baseColor;
                canvas.DrawPath(rightFace, paint);
                paint.Color = darkColor;
                canvas.DrawPath(topFace, paint);
            }
        }
        else
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.Color = color;
                paint.IsAntialias = true;
                paint.Style = SKPaintStyle.Stroke;
                canvas.DrawPath(leftFace, paint);
                canvas.DrawPath(rightFace, paint);
                canvas.DrawPath(topFace, paint);
            }
        }
        topFace.Dispose();
        leftFace.Dispose();
        rightFace.Dispose();
    }

    /// <summary>
    /// Fills each listed triangle with a flat colour that encodes its position i in
    /// triangleIndices: red is the low byte, green the next and blue the third, so i = R + 256*G +
    /// 65536*B for up to 2^24 entries. Example: i 300 gives (44,1,0). Vertex X and Y are mapped
    /// linearly from [min, max] to [0, width] and [0, height]. Antialiasing is off so edge pixels
    /// keep exact encoded colours rather than blends.
    /// </summary>
    public static void DrawMeshFaces(this SKCanvas canvas, Vector33[] vertices, List<int> triangleIndices, MeshModel mesh, Vector33 min, Vector33 max, float width, float height)
    {
        SKPoint[] points = new SKPoint[triangleIndices.Count * 3];
        SKColor[] colors = new SKColor[triangleIndices.Count * 3];
        Vector33 range = max - min;
        for (int i = 0; i < triangleIndices.Count; i++)
        {
            Triangle2 triangle = mesh.GetTriangles()[triangleIndices[i]];
            byte r = (byte)i;
            byte g = (byte)(i >> 8);
            byte b = (byte)(i >> 16);
            for (int j = 0; j < 3; j++)
            {
                points[i * 3 + j].X = (vertices[triangle.Vertices[j]].X - min.X) / range.X * width;
                points[i * 3 + j].Y = (vertices[triangle.Vertices[j]].Y - min.Y) / range.Y * height;
                colors[i * 3 + j] = new SKColor(r, g, b, 255);
            }
        }
        using (SKPaint paint = new SKPaint())
        {
            paint.IsAntialias = false;
            paint.Color = SKColors.White;
            paint.Style = SKPaintStyle.Fill;
            canvas.DrawVertices(SKVertexMode.Triangles, points, colors, paint);
        }
    }

    /// <summary>
    /// Draws the points as one closed path. For a Transparent colour the blend mode is Src, so the
    /// path writes transparent pixels and clears the area it covers; with normal blending a
    /// transparent colour would leave the canvas unchanged.
    /// </summary>
    public static void DrawShapeFill(this SKCanvas canvas, SKPoint[] points, SKColor color, bool fill, bool antialias)
    {
        using (SKPaint paint = new SKPaint())
        {
            if (fill)
                paint.Style = SKPaintStyle.Fill;
            else
                paint.Style = SKPaintStyle.Stroke;
            paint.IsAntialias = antialias;
            paint.Color = color;
            paint.Style = SKPaintStyle.StrokeAndFill;
            if (color == SKColors.Transparent)
                paint.BlendMode = SKBlendMode.Src;
            using (var path = new SKPath())
            {
                path.AddPoly(points);
                canvas.DrawPath(path, paint);
            }
        }
    }

    /// <summary>
    /// Colour priority: the default object colour, then the node colour, then the line colour,
    /// which wins over node; highlighting brightens the result by 40. The fill is followed by a
    /// light-gray outline of the same polygon. points must not be empty, because LINQ Min and Max
    /// throw on an empty sequence.
    /// </summary>
    public static void DrawNodeBackdrop(this SKCanvas canvas, SKPoint[] points, bool isNode, bool highlighted, bool isLine)
    {
        using (SKPaint paint = new SKPaint())
        {
            paint.Style = SKPaintStyle.Fill;
            paint.IsAntialias = true;
            var color = SceneState.GetSettings().ObjectDefaultColor;
            if (isNode)
                color = SceneState.GetSettings().NodeColor;
            if (isLine)
                color = SceneState.GetSettings().NodeLineColor;
            if (highlighted)
                color = Brighten(color, 40);
            // The gradient runs diagonally across the points' bounding box, from the colour to a
            // version 10 brighter.
            paint.Shader = SKShader.CreateLinearGradient(
                new SKPoint(points.Min(p => p.X), points.Min(p => p.Y)),
                new SKPoint(points.Max(p => p.X), points.Max(p => p.Y)),
                new[] { color, OffsetChannels(color, 10) },
                new float[] { 0f, 1f }, SKShaderTileMode.Repeat);
            using (var path = new SKPath())
            {
                path.AddPoly(points);
                canvas.DrawPath(path, paint);
            }
        }
        using (SKPaint outline = new SKPaint())
        {
            outline.IsAntialias = true;
            outline.Style = SKPaintStyle.Stroke;
            outline.Color = SKColors.LightGray;
            using (var path = new SKPath())
            {
                path.AddPoly(points);
                canvas.DrawPath(path, outline);
            }
        }
    }

    public static void DrawArrow(SKCanvas canvas, float x1, float y1, float x2, float y2, float startWidth, float endWidth)
    {
        DrawArrow(canvas, new SKPoint(x1, y1), new SKPoint(x2, y2), startWidth, endWidth);
    }

    /// <summary>
    /// Draws a tapered band from o to t, startWidth wide at o and endWidth wide at t. -Atan2(dx,
    /// dy) is the angle that turns the x axis perpendicular to o→t, so points ±width/2 along the
    /// rotated x axis are the band's sides. Example: o (0,0) and t (0,10) give angle 0, so the
    /// corners at o are (-w/2, 0) and (w/2, 0).
    /// </summary>
    public static void DrawArrow(SKCanvas canvas, SKPoint o, SKPoint t, float startWidth, float endWidth)
    {
        float radian = -(float)Math.Atan2(t.X - o.X, t.Y - o.Y);

        Quaternion rotation = Quaternion.CreateFromAxisAngle(Vector33.UnitZ, radian);
        Vector2 startLeft = Vector2.Transform(new Vector2(-startWidth / 2, 0), rotation);
        Vector2 startRight = Vector2.Transform(new Vector2(startWidth / 2, 0), rotation);

        Vector2 endRight = Vector2.Transform(new Vector2(endWidth / 2, 0), rotation);
        Vector2 endLeft = Vector2.Transform(new Vector2(-endWidth / 2, 0), rotation);

        // coordinates of the four points (to the int)
        SKPoint i1 = new SKPoint((float)(int)(o.X + startLeft.X), (float)(int)(o.Y + startLeft.Y));
        SKPoint i2 = new SKPoint((float)(int)(o.X + startRight.X), (float)(int)(o.Y + startRight.Y));
        SKPoint i3 = new SKPoint((float)(int)(t.X + endRight.X), (float)(int)(t.Y + endRight.Y));
        SKPoint i4 = new SKPoint((float)(int)(t.X + endLeft.X), (float)(int)(t.Y + endLeft.Y));

        SKPoint[] shape = new[] { i1, i2, i3, i4 };

        using (SKPaint fillPaint = new SKPaint())
        {
            fillPaint.Style = SKPaintStyle.Fill;
            fillPaint.IsAntialias = true;

            SKColor color = SceneState.GetSettings().NodeLineColor;
            // The gradient spans the band's horizontal extent along its top-most Y and runs from
            // NodeLineColor to a version 50 brighter.
            var gradientEndX = MathUtil.Max4(i1.X, i2.X, i3.X, i4.X);
            var gradientStartX = MathUtil.Min4(i1.X, i2.X, i3.X, i4.X);
            var gradientY = MathUtil.Min4(i1.Y, i2.Y, i3.Y, i4.Y);
            fillPaint.Shader = SKShader.CreateLinearGradient(
                new SKPoint(gradientStartX, gradientY), new SKPoint(gradientEndX, gradientY),
                new SKColor[] { color, OffsetChannels(color, 50) },
                new float[] { 0f, 1f }, SKShaderTileMode.Repeat);
            using (var path1 = new SKPath())
            {
                path1.AddPoly(shape);
                canvas.DrawPath(path1, fillPaint);
            }
        }

        using (SKPaint tmp = new SKPaint())
        {
            tmp.IsAntialias = true;
            tmp.Style = SKPaintStyle.Stroke;
            tmp.Color = SKColors.LightGray;
            using (var path = new SKPath())
            {
                path.AddPoly(shape);
                canvas.DrawPath(path, tmp);
            }
        }
    }

    /// <summary>
    /// Uses the NodeColor from the scene settings as the dot colour.
    /// </summary>
    public static void DrawNodeDot(SKCanvas canvas, SKPoint center, float size)
    {
        DrawNodeDot(canvas, center, size, SceneState.GetSettings().NodeColor);
    }

    /// <summary>
    /// Draws a filled circle with diameter size, then a light-gray outline on the same circle.
    /// </summary>
    public static void DrawNodeDot(SKCanvas canvas, SKPoint center, float size, SKColor color)
    {
        using (SKPaint fillPaint = new SKPaint())
        {
            fillPaint.IsAntialias = true;
            fillPaint.Style = SKPaintStyle.Fill;
            fillPaint.Color = color;
            canvas.DrawCircle(center, size / 2f, fillPaint);
        }

        using (SKPaint outlinePaint = new SKPaint())
        {
            outlinePaint.IsAntialias = true;
            outlinePaint.Style = SKPaintStyle.Stroke;
            outlinePaint.Color = SKColors.LightGray;
            canvas.DrawCircle(center, size / 2f, outlinePaint);
        }
    }

    /// <summary>
    /// Draws a two-headed arrow as two DrawArrowLine calls from the midpoint out to each end, in
    /// black at 1 px, and adds an optional label near the midpoint.
    /// </summary>
    public static void DrawDimensionLine(SKCanvas canvas, SKPoint start, SKPoint end, string text)
    {
        SKPoint middle = new SKPoint(0.5f * (start.X + end.X), 0.5f * (start.Y + end.Y));
        DrawArrowLine(canvas, middle, start, SKColors.Black, 1f);
        DrawArrowLine(canvas, middle, end, SKColors.Black, 1f);
        if (string.IsNullOrEmpty(text) == false)
        {
            using (SKPaint textPaint = new SKPaint())
            {
                textPaint.IsAntialias = true;
                textPaint.Color = SKColors.Black;
                float offsetX = 0f;
                float offsetY = 0f;
                // The label moves 10 px down when the ends differ in X and 10 px right when they
                // differ in Y. A horizontal line gets its label below, a vertical line to the
                // right, and a diagonal line both.
                if (start.X != end.X)
                    offsetY = 10f;
                if (start.Y != end.Y)
                    offsetX = 10f;
                SKPoint labelPoint = new SKPoint(0.5f * (start.X + end.X) + offsetX, 0.5f * (start.Y + end.Y) + offsetY);
                DrawCenteredLabel(canvas, textPaint, labelPoint, text);
            }
        }
    }

    /// <summary>
    /// Draws two arms from the vertex to first and second, plus a crossbar joining the points 5 *
    /// width along each arm. Example: width 2 puts the crossbar ends 10 px from the vertex.
    /// </summary>
    public static void DrawChevron(SKColor color, SKCanvas canvas, SKPoint first, SKPoint vertex, SKPoint second, float width)
    {
        using (SKPaint paint = new SKPaint())
        {
            paint.Style = SKPaintStyle.Stroke;
            paint.StrokeWidth = width;
            paint.Color = color;
            paint.IsAntialias = true;
            canvas.DrawLine(first, vertex, paint);
            canvas.DrawLine(second, vertex, paint);

            Vector2 center = ToVector2(vertex);

            Vector2 toFirst = ToVector2(first) - center;
            Vector2 toSecond = ToVector2(second) - center;

            Vector2 firstTick = center + toFirst.Normalized() * width * 5f;
            Vector2 secondTick = center + toSecond.Normalized() * width * 5f;

            canvas.DrawLine(ToSkPoint(secondTick), ToSkPoint(firstTick), paint);
        }
    }

    /// <summary>
    /// Works like the black overload, but any colour other than black draws 2 px wide lines. The
    /// label text stays black.
    /// </summary>
    public static void DrawDimensionLine(SKColor color, SKCanvas canvas, SKPoint start, SKPoint end, string text)
    {
        SKPoint middle = new SKPoint(0.5f * (start.X + end.X), 0.5f * (start.Y + end.Y));
        float lineWidth = 1f;
        if (!color.Equals(SKColors.Black))
            lineWidth = 2f;
        DrawArrowLine(canvas, middle, start, color, lineWidth);
        DrawArrowLine(canvas, middle, end, color, lineWidth);
        if (string.IsNullOrEmpty(text) == false)
        {
            using (SKPaint textPaint = new SKPaint())
            {
                textPaint.IsAntialias = true;
                textPaint.Color = SKColors.Black;
                float offsetX = 0f;
                float offsetY = 0f;
                if (start.X != end.X)
                    offsetY = 10f;
                if (start.Y != end.Y)
                    offsetX = 10f;
                SKPoint labelPoint = new SKPoint(0.5f * (start.X + end.X) + offsetX, 0.5f * (start.Y + end.Y) + offsetY);
                DrawCenteredLabel(canvas, textPaint, labelPoint, text);
            }
        }
    }

    /// <summary>
    /// Head size is 4 + 2 * (int)width, so width 1 gives 6 with half-width midsize 2, and width 1.5
    /// truncates to the same. The head base lies size px back from the tip along the line. The
    /// shaft stops at the base so its stroke does not poke through the tip, and DrawShapeFill fills
    /// the head triangle.
    /// </summary>
    public static void DrawArrowLine(this SKCanvas canvas, SKPoint from, SKPoint to, SKColor color, float width)
    {
        Vector2 start = new Vector2(from.X, from.Y);
        Vector2 end = new Vector2(to.X, to.Y);

        // draw the lines
        int size = 4 + (int)width * 2;
        int midsize = (size - 2) / 2;
        var back = start - end;
        Vector2 headBase = end + back.Normalized() * (float)size;

        var direction = end - start;
        Vector2 side = direction.Normalized() * (float)midsize;
        // Turning the scaled direction by plus and minus 90 degrees gives the two perpendicular
        // offsets for the corners of the head base.
        Vector2 headLeft = headBase + new Vector2(-side.Y, side.X);
        Vector2 headRight = headBase + new Vector2(side.Y, -side.X);

        using (SKPaint paint1 = new SKPaint())
        {
            paint1.Style = SKPaintStyle.Stroke;
            paint1.StrokeWidth = width;
            paint1.Color = color;
            paint1.IsAntialias = true;
            canvas.DrawLine(from, new SKPoint(headBase.X, headBase.Y), paint1);
        }

        SKPoint[] arrow3 = new SKPoint[] { to, new SKPoint(headLeft.X, headLeft.Y), new SKPoint(headRight.X, headRight.Y) };

        DrawShapeFill(canvas, arrow3, color, true, true);
    }

    /// <summary>
    /// Does nothing when firstValue &lt;= 0. The arrow is shifted 5 px sideways, to the right when
    /// onRight, and drawn 5 px wide. The label reads first,second plus "  s" with three decimals,
    /// so 1.5 and 2 give "1.500,2.000  s". It is centred 20 px plus half its width to the chosen
    /// side at mid-height, on the given colour.
    /// </summary>
    public static void DrawDimensionLabel(this SKCanvas canvas, SKPoint from, SKPoint to, SKColor color, float secondValue, float firstValue, bool onRight)
    {
        if (firstValue <= 0)
            return;

        using (SKPaint paint = new SKPaint())
        {
            paint.Style = SKPaintStyle.Stroke;
            paint.StrokeWidth = 5f;
            paint.Color = color;
            float offset = -5;
            if (onRight)
                offset = 5;

            DrawArrowLine(canvas, new SKPoint((from.X + offset), from.Y), new SKPoint((to.X + offset), to.Y), color, 5f);
            string label = firstValue.ToString("F3") + "," + secondValue.ToString("F3") + "  s";
            var textSize = MeasureTextBounds(ColorPalette.ResolveFont(label), label);//Measure the text with bounds
            var labelY = (from.Y + to.Y) / 2;
            var labelX = (from.X + 20 + (int)textSize.Width / 2);
            if (onRight == false)
                labelX = (from.X - 20 - (int)textSize.Width / 2);
            DrawPaddedLabel(canvas, label, labelX, labelY, 4f, ColorPalette.ResolveFont(label), ColorPalette.GetContrastTextColor(0.3f), color, 0f);
        }
    }

    /// <summary>
    /// Draws the specified string centered at the specified position
    /// </summary>
    public static void DrawCenteredLabel(this SKCanvas canvas, SKPaint paint, SKPoint position, string text)
    {
        // The font comes from ColorPalette.ResolveFont(text). The paint only supplies colour and style.
        var font = ColorPalette.ResolveFont(text);
        var bounds = MeasureTextBounds(font, text);
        // Subtracting MidY centres the ink on position.Y, and x moves back by half the ink width
        // from position.X.
        float y = position.Y - bounds.MidY;
        float x = position.X - bounds.Width / 2f;

        canvas.DrawText(text, x, y, font, paint);
    }

    /// <summary>
    /// Gets the simple color in string
    /// </summary>
    public static string ToHexString(this SKColor color)
    {
        // SKColor.Empty gives the eight-digit light gray with alpha. Every other colour gives six
        // lowercase digits without alpha: (255,128,0) gives "#ff8000", which ParseColor reads back
        // as opaque.
        if (color.Equals(SKColor.Empty))
            return "#FFD3D3D3";
        string hexcolor = "#";
        string red = color.Red.ToString("x2");
        string green = color.Green.ToString("x2");
        string blue = color.Blue.ToString("x2");
        return hexcolor + red + green + blue;
    }

    /// <summary>
    /// Draws one horizontal bar per value, each height / count tall, with length in proportion to
    /// value / max. Example: height 100 with 4 values gives bars 25 tall; a value of 5 with max 10
    /// in a 200-wide bitmap is 100 long. An empty array returns the blank bitmap.
    /// </summary>
    public static SKBitmap CreateBarChart(int width, int height, int[] values, SKColor backcolor)
    {
        SKBitmap bitmap = CreateBlankBitmap(width, height);

        if (values.Length == 0)
            return bitmap;

        var barHeight = (float)height / (float)values.Length;
        var maxValue = (float)values.Max();
        using (var canvas = new SKCanvas(bitmap))
        {
            for (int i = 0; i < values.Length; i++)
            {
                var left = 0f;
                var barWidth = values[i] / maxValue * width;
                var top = (float)i * barHeight;
                using (var paint = new SKPaint())
                {
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = backcolor;
                    // This DrawRect overload takes x, y, width and height, so every bar starts at
                    // the left edge.
                    canvas.DrawRect(left, top, barWidth, barHeight, paint);
                }
            }
        }
        // FlipVertical reverses the rows in pixel memory, which puts values[0] at the bottom.
        FlipVertical(bitmap);
        return bitmap;
    }

    /// <summary>
    /// Sets every pixel with SetPixel. Column x sets lightness, from 100 at the left down by
    /// 100/size per column; row y sets the hue argument to y / size * 100; saturation stays 100.
    /// Example: size 100 makes column 0 white, and pixel (50,50) gets lightness 50 and hue 50.
    /// </summary>
    public static SKBitmap CreateHslGrid(int size)
    {
        double step = 1d / size;
        double saturation = 1d;
        SKBitmap bitmap = CreateBlankBitmap(size, size);
        for (int x = 0; x < size; x++)
        {
            double lightness = 1d - x * step;
            for (int y = 0; y < size; y++)
            {
                SKColor color = SKColor.FromHsl((float)(y * step) * 100f, (float)saturation * 100f, (float)lightness * 100f, 255);
                bitmap.SetPixel(x, y, color);
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Paints every public field of SKColors except Empty as a cell size/10 wide and size/14 tall,
    /// left to right, and wraps once x comes within half a cell of the right edge, giving 10 cells
    /// per row. Example: size 200 gives 20-wide cells, and after the tenth cell x reaches 200,
    /// which is at least 190, so it wraps.
    /// </summary>
    public static SKBitmap CreateColorSwatches(int size)
    {
        SKBitmap bitmap = CreateBlankBitmap(size, size);
        System.Reflection.FieldInfo[] allColors = typeof(SKColors).GetFields();
        float x = 0f;
        float y = 0f;

        float w = size / 10f;
        float h = size / 14f;
        using (var canvas = new SKCanvas(bitmap))
        {
            using (SKPaint paint = new SKPaint())
            {
                foreach (var colorField in allColors)
                {
                    paint.Color = (SKColor)colorField.GetValue(null);
                    paint.Style = SKPaintStyle.Fill;

                    if (paint.Color == SKColors.Empty)
                        continue;
                    canvas.DrawRect(x, y, w, h, paint);

                    x += w;
                    if (x >= (size - (w / 2)))
                    {
                        x = 0f;
                        y += h;
                    }
                }
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Creates a non-opaque bitmap, fills the shape inset by 1 with the colour, then outlines the
    /// same shape with a 1 px black stroke. The circle's centre uses integer halves, and its radius
    /// comes from the width alone.
    /// </summary>
    public static SKBitmap CreateShapeIcon(SKColor color, int width, int height, bool square)
    {
        SKBitmap bitmap = new SKBitmap(width, height, false);
        using (var canvas = new SKCanvas(bitmap))
        {
            float inset = 1f;

            using (SKPaint paint = new SKPaint())
            {
                paint.Color = color;
                paint.Style = SKPaintStyle.Fill;
                paint.IsAntialias = true;
                float cx = width / 2;
                float cy = height / 2;
                float radius = cx - inset;

                if (square)
                    canvas.DrawRect(inset, inset, width - 2f * inset, height - 2f * inset, paint);
                else
                    canvas.DrawCircle(cx, cy, radius, paint);

                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = 1f;
                paint.Color = SKColors.Black;
                if (square)
                    canvas.DrawRect(inset, inset, width - 2f * inset, height - 2f * inset, paint);
                else
                    canvas.DrawCircle(cx, cy, radius, paint);
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Draws the palette logo, resized to 128x128, in the bottom-right corner 5 px from the edges.
    /// Its side is the smaller of 128 and bmp.Width / 8, so an 800-wide image gets 100. The resized
    /// copy is disposed afterwards.
    /// </summary>
    public static void DrawCornerWatermark(SKBitmap bmp)
    {
        using (var canvas = new SKCanvas(bmp))
        {
            using (var logo = ResizeBitmap(ColorPalette.GetLogoBitmap(), 128, 128))
            {
                int x = bmp.Width / 8;
                int logoSize = logo.Width < x ? logo.Width : x;
                var logoRect = new SKRect((bmp.Width - 5) - logoSize, (bmp.Height - 5) - logoSize, bmp.Width - 5, bmp.Height - 5);
                using (SKPaint paint = new SKPaint())
                {
                    paint.IsAntialias = true;
                    paint.FilterQuality = SKFilterQuality.High;
                    canvas.DrawBitmap(logo, logoRect, paint);
                }
            }
        }
    }

    /// <summary>
    /// Draws 50 white circles on black. RandomUtils.RandomInt picks radii between width/30 and
    /// width/17 and centres across the bitmap, then GetPixelBytes returns the bytes, one per pixel
    /// when firstChannelOnly. Example: width 340 gives radius bounds 11 and 20.
    /// </summary>
    public static byte[] CreateSpeckleBytes(int width, int height, bool antialiasing, bool firstChannelOnly)
    {
        SKBitmap bitmap = CreateBlankBitmap(width, height);
        using (SKCanvas canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.Black);

            for (int i = 0; i < 50; i++)
            {
                int radius = RandomUtils.RandomInt(width / 30, width / 17);

                int x = RandomUtils.RandomInt(0, width);
                int y = RandomUtils.RandomInt(0, height);
                var color = SKColors.White;

                using (SKPaint paint = new SKPaint())
                {
                    paint.IsAntialias = antialiasing;
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = color;
                    canvas.DrawCircle(x, y, radius, paint);
                }
            }
        }

        return GetPixelBytes(bitmap, firstChannelOnly);
    }

    /// <summary>
    /// Works like CreateSpeckleBytes but uses random light colours, always antialiases, and returns
    /// the bitmap itself.
    /// </summary>
    public static SKBitmap CreateSpeckleBitmap(int width, int height)
    {
        SKBitmap bitmap = new SKBitmap(width, height, false);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(SKColors.Black);

            for (int i = 0; i < 50; i++)
            {
                int r = RandomUtils.RandomInt(width / 30, width / 17);

                int x = RandomUtils.RandomInt(0, width);
                int y = RandomUtils.RandomInt(0, height);
                var color = RandomLightColor();

                using (SKPaint paint = new SKPaint())
                {
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = color;
                    paint.IsAntialias = true;
                    canvas.DrawCircle(x, y, r, paint);
                }
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Draws a mirrored profile stretched and rotated along the axis between two points
    /// </summary>
    public static void DrawAlongAxis(SKCanvas canvas, SKPoint o, SKPoint target, List<Vector2> profile)
    {
        // Each profile point is (along, across): X is multiplied by the o→target distance, so X =
        // 1 reaches target, and Y is a perpendicular offset in pixels. The outline is the profile
        // followed by its reversed mirror with Y negated, which closes a shape symmetric about the
        // axis. Example: profile (0,2),(1,2) from (0,0) to (10,0) gives
        // (0,2),(10,2),(10,-2),(0,-2), a 10x4 bar.
        float angle = (float)Math.Atan2(target.Y - o.Y, target.X - o.X);

        //rotate the objects
        Quaternion rotation = Quaternion.CreateFromAxisAngle(Vector33.UnitZ, angle);

        //fix origin
        Vector2 origin = new Vector2(o.X, o.Y);
        Vector2 end = new Vector2(target.X, target.Y);

        List<Vector2> outline = new List<Vector2>();
        foreach (var point in profile)
        {
            outline.Add(point);
        }

        foreach (var point in Enumerable.Reverse(profile))
        {
            outline.Add(new Vector2(point.X, -point.Y));
        }

        //multiply vectors
        float difflength = (end - origin).Length() / 1.0f;
        for (int i = 0; i < outline.Count; i++)
            outline[i] = new Vector2(outline[i].X * difflength, outline[i].Y);

        //rotate vectors
        for (int i = 0; i < outline.Count; i++)
            outline[i] = Vector2.Transform(outline[i], rotation);

        //move
        for (int i = 0; i < outline.Count; i++)
            outline[i] = new Vector2(outline[i].X + origin.X, outline[i].Y + origin.Y);

        //convert to SK
        SKPoint[] points = new SKPoint[outline.Count];
        // Points are truncated to whole pixels and drawn as a line-coloured backdrop through
        // DrawNodeBackdrop with isLine set.
        for (int i = 0; i < outline.Count; i++)
            points[i] = new SKPoint((int)outline[i].X, (int)outline[i].Y);

        DrawNodeBackdrop(canvas, points, false, false, true);
    }

    /// <summary>
    /// Sets the paint's TextSize to 20, replacing the font's size. The bitmap is 40 px wider than
    /// the text and as tall as height. It draws a light-gray pill with a black outline, corner
    /// radius half the height, and centres the text on it.
    /// </summary>
    public static SKBitmap CreateLabelBitmap(int height, string text)
    {
        SKBitmap bitmap;
        using (SKPaint textPaint = new SKPaint(ColorPalette.ResolveFont(text)))
        {
            textPaint.TextAlign = SKTextAlign.Center;
            textPaint.TextSize = 20f;
            SKRect bounds = default;
            textPaint.MeasureText(text, ref bounds);
            bitmap = CreateBlankBitmap((int)bounds.Width + 40, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                using (SKPaint paint = new SKPaint())
                {
                    paint.IsAntialias = true;
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = SKColors.LightGray;
                    float radius = bitmap.Height / 2;
                    canvas.DrawRoundRect(1f, 1f, bitmap.Width - 2, bitmap.Height - 2, radius, radius, paint);
                    paint.Style = SKPaintStyle.Stroke;
                    paint.Color = SKColors.Black;
                    canvas.DrawRoundRect(1f, 1f, bitmap.Width - 2, bitmap.Height - 2, radius, radius, paint);
                }
                canvas.DrawText(text, bitmap.Width / 2, bitmap.Height / 2 - bounds.MidY, textPaint);
            }
        }
        return bitmap;
    }

    /// <summary>
    /// Fills a sweep gradient through first, second and third around the centre. The circle's
    /// radius is 1.1 times half the side, so it passes the midpoints of the sides and is clipped
    /// there. A black square inset by size/7 (size 70 gives 10, so the square runs 10..60) holds
    /// the upper-cased text, fitted in white with padding 4.
    /// </summary>
    public static SKBitmap CreateSweepBadge(SKColor first, SKColor second, SKColor third, string text, int size)
    {
        SKBitmap bitmap = CreateBlankBitmap(size, size);

        using (var canvas = new SKCanvas(bitmap))
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Shader = SKShader.CreateSweepGradient(
                    new SKPoint(size / 2, size / 2),
                    new SKColor[] { first, second, third });

                canvas.DrawCircle(size / 2, size / 2, size / 2 * 1.1f, paint);
            }

            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = SKColors.Black;
                int inset = size / 7;
                var textRect = new SKRect(inset, inset, size - inset, size - inset);

                canvas.DrawRect(textRect, paint);
                DrawFittedText(canvas, text.ToUpper(), ColorPalette.ResolveFont(text.ToUpper()), SKColors.White, textRect, 4, true);
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Fills the whole bitmap with a diagonal gradient from first to second. A 50 px bar centred
    /// vertically, 20 px in from each side, is filled with first and holds the text fitted in
    /// white. Example: height 100 puts the bar from 25 to 75.
    /// </summary>
    public static SKBitmap CreateGradientBanner(SKColor first, SKColor second, SKColor third, string text, int width, int height)
    {
        SKBitmap bitmap = CreateBlankBitmap(width, height);

        using (var canvas = new SKCanvas(bitmap))
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Shader = SKShader.CreateLinearGradient(
                    new SKPoint(0f, 0f), new SKPoint(width, height),
                    new SKColor[] { first, second }, SKShaderTileMode.Repeat);
                canvas.DrawRect(0f, 0f, width, height, paint);
            }

            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = first;
                int margin = 20;
                int barHeight = 50;
                var textRect = new SKRect(margin, height / 2 - barHeight / 2, width - margin, height / 2 + barHeight / 2);
                canvas.DrawRect(textRect, paint);
                DrawFittedText(canvas, text, ColorPalette.ResolveFont(text), SKColors.White, textRect, 4, true);
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Adds one family name from EncodedStringTable when Skia's default font manager does not list
    /// it, then sorts all names with the default string comparer.
    /// </summary>
    public static List<string> GetSortedFontFamilies()
    {
        List<string> families = SKFontManager.Default.FontFamilies.ToList();
        if (families.IndexOf(EncodedStringTable.LookupString(-2032516328)) == -1)
            families.Add(EncodedStringTable.LookupString(-2032516328));
        return families.OrderBy(name => name).ToList();
    }

    /// <summary>
    /// Strokes white lines of the given thickness, without antialiasing, into a Gray8 bitmap and
    /// returns its bytes, one per pixel. With total = size + thickness, the width is 2 * total and
    /// the height is √3 * total truncated. Y positions are multiples of unit = total / (2√3), so y6
    /// reaches the full height. Example: size 10 and thickness 2 give total 12, width 24, height 20
    /// and a unit of about 3.46.
    /// </summary>
    public static byte[] CreateTriangleGridBytes(int size, int thickness)
    {
        int total = size + thickness;
        int width = 2 * total;
        int height = (int)(3 * total / Math.Sqrt(3d));
        using (var bitmap = new SKBitmap(width, height, SKColorType.Gray8, SKAlphaType.Unpremul))
        {
            using (var canvas = new SKCanvas(bitmap))
            {
                float x0 = 0f;
                float x1 = 0.25f * width;
                float x2 = 0.5f * width;
                float x3 = 0.75f * width;
                float x4 = width;

                float unit = total / (2f * (float)Math.Sqrt(3d));
                float y0 = 0f;
                float y1 = unit;
                float y2 = 2f * unit;
                float y4 = 4f * unit;
                float y5 = 5f * unit;
                float y6 = 6f * unit;

                using (var paint = new SKPaint())
                {
                    paint.Style = SKPaintStyle.Stroke;
                    paint.Color = SKColors.White;
                    paint.StrokeWidth = thickness;
                    paint.IsAntialias = false;

                    // Short verticals at x0, x2 and x4 at the top and bottom, and verticals at x1
                    // and x3 across the middle band; zigzags between y1/y2 and y4/y5 join them.
                    canvas.DrawLine(x0, y0, x0, y1, paint);
                    canvas.DrawLine(x2, y0, x2, y1, paint);
                    canvas.DrawLine(x4, y0, x4, y1, paint);

                    canvas.DrawLine(x0, y5, x0, y6, paint);
                    canvas.DrawLine(x2, y5, x2, y6, paint);
                    canvas.DrawLine(x4, y5, x4, y6, paint);

                    canvas.DrawLine(x1, y2, x1, y4, paint);
                    canvas.DrawLine(x3, y2, x3, y4, paint);

                    canvas.DrawLine(x0, y1, x1, y2, paint);
                    canvas.DrawLine(x1, y2, x2, y1, paint);
                    canvas.DrawLine(x2, y1, x3, y2, paint);
                    canvas.DrawLine(x3, y2, x4, y1, paint);

                    canvas.DrawLine(x0, y5, x1, y4, paint);
                    canvas.DrawLine(x1, y4, x2, y5, paint);
                    canvas.DrawLine(x2, y5, x3, y4, paint);
                    canvas.DrawLine(x3, y4, x4, y5, paint);
                }
            }

            return bitmap.Bytes;
        }
    }

    /// <summary>
    /// Half-width variant. The width is total, the bitmap is cleared to the background shade, the
    /// lines use the foreground shade, a single middle vertical sits at x2, and the size is
    /// returned through width and height. Example: size 10 and thickness 2 give 12x20.
    /// </summary>
    public static byte[] CreateSizedTriangleGrid(int size, int thickness, out int width, out int height, byte background, byte foreground)
    {
        int total = size + thickness;
        width = total;
        height = (int)(3 * total / Math.Sqrt(3d));
        using (var bitmap = new SKBitmap(width, height, SKColorType.Gray8, SKAlphaType.Unpremul))
        {
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(new SKColor(background, background, background));

                float x0 = 0f;
                float x2 = 0.5f * width;
                float x4 = width;

                float unit = total / (2f * (float)Math.Sqrt(3d));
                float y0 = 0f;
                float y1 = unit;
                float y2 = 2f * unit;
                float y4 = 4f * unit;
                float y5 = 5f * unit;
                float y6 = 6f * unit;

                using (var paint = new SKPaint())
                {
                    paint.Style = SKPaintStyle.Stroke;
                    paint.Color = new SKColor(foreground, foreground, foreground);
                    paint.StrokeWidth = thickness;
                    paint.IsAntialias = false;

                    canvas.DrawLine(x0, y0, x0, y1, paint);
                    canvas.DrawLine(x4, y0, x4, y1, paint);

                    canvas.DrawLine(x0, y5, x0, y6, paint);
                    canvas.DrawLine(x4, y5, x4, y6, paint);

                    canvas.DrawLine(x2, y2, x2, y4, paint);

                    canvas.DrawLine(x0, y1, x2, y2, paint);
                    canvas.DrawLine(x2, y2, x4, y1, paint);

                    canvas.DrawLine(x0, y5, x2, y4, paint);
                    canvas.DrawLine(x2, y4, x4, y5, paint);
                }
            }

            return bitmap.Bytes;
        }
    }

    /// <summary>
    /// Blurs a single-channel, row-major buffer with a 3x3 kernel of weights 1-2-1 / 2-4-2 / 1-2-1,
    /// which sum to 16. Border pixels stay 0 in the new array. Example: a uniform 100 stays 100,
    /// and a lone 255 gives 255 * 4 / 16 = 63.75, so 63, at its centre.
    /// </summary>
    public static byte[] ApplyBlurKernel(byte[] input, int width, int height)
    {
        byte[] output = new byte[input.Length];
        for (int x = 1; x < width - 1; x++)
        {
            for (int y = 1; y < height - 1; y++)
            {
                int sum = 0;
                sum += input[(y - 1) * width + (x - 1)];
                sum += input[(y - 1) * width + x] * 2;
                sum += input[(y - 1) * width + (x + 1)];
                sum += input[y * width + (x - 1)] * 2;
                sum += input[y * width + x] * 4;
                sum += input[y * width + (x + 1)] * 2;
                sum += input[(y + 1) * width + (x - 1)];
                sum += input[(y + 1) * width + x] * 2;
                sum += input[(y + 1) * width + (x + 1)];
                output[y * width + x] = (byte)(sum / 16f);
            }
        }
        return output;
    }

    /// <summary>
    /// Returns true only if every byte in the first and last rows and the first and last columns is
    /// 0. The last row is read from the end of the array, so the length must equal width * height.
    /// </summary>
    public static bool IsBorderBlank(byte[] pixels, int width, int height)
    {
        for (int x = 0; x < width; x++)
        {
            if (pixels[x] > 0)
                return false;
            if (pixels[pixels.Length - 1 - x] > 0)
                return false;
        }
        for (int y = 0; y < height; y++)
        {
            if (pixels[width * y] > 0)
                return false;
            if (pixels[width * y + width - 1] > 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// One wrapped line of DrawWrappedText. Words and WordWidths run in parallel, and Width is the
    /// sum of the word widths plus one space between neighbouring words.
    /// </summary>
    private sealed class TextLine
    {
        public float Width;
        public List<string> Words = new List<string>();
        public List<float> WordWidths = new List<float>();
    }
}
