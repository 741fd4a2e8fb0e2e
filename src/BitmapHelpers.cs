/*
 * Collects SkiaSharp helpers for colors, raw pixel buffers, text layout and small procedural
 * images. Pixel-buffer methods read a bitmap's bytes, rearrange them in a plain array and install
 * that array back as the bitmap's pixel memory, pinning it until Skia releases it. Most drawing
 * helpers create a short-lived SKPaint per call and dispose it. Several read shared settings from
 * AppSettings.Current() and ThemeConfig, so their output follows whatever those hold at call time.
 * Text helpers center glyphs with MeasureTextBounds, whose MidY places the baseline. Generators
 * build a bitmap through CreateBitmap, draw into it with an SKCanvas and return it or its bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SkiaSharp;

internal static class BitmapHelpers
{
	/// <summary>
	/// A single shared generator, so successive color picks continue one pseudo-random sequence
	/// instead of reseeding on each call.
	/// </summary>
	static Random rnd = new();

	/// <summary>
	/// Each channel comes from Next(128, 255), whose upper bound is exclusive, so channels fall in
	/// 128..254 and alpha is 255.
	/// </summary>
	public static SKColor RandomLightColor()
	{
		return new SKColor((byte)rnd.Next(128, 255), (byte)rnd.Next(128, 255), (byte)rnd.Next(128, 255));
	}

	/// <summary>
	/// Channels fall in 0..127, the half of the range that RandomLightColor does not use.
	/// </summary>
	public static SKColor RandomDarkColor()
	{
		return new SKColor((byte)rnd.Next(0, 128), (byte)rnd.Next(0, 128), (byte)rnd.Next(0, 128));
	}

	public static SKPoint ToSkPoint(this Vector2 a)
	{
		return new SKPoint((float)a.X, (float)a.Y);
	}

	public static Vector2 ToPointVector(this SKPoint a)
	{
		return new Vector2(a.X, a.Y);
	}

	/// <summary>
	/// Works on a byte array and then installs the flipped array as the bitmap's new pixel memory,
	/// so afterwards the bitmap points at that pinned array.
	/// </summary>
	public static void FlipVertical(this SKBitmap a)
	{
		var p = a.Bytes;
		FlipBytesVertical(p, a.Width, a.Height);
		a.InstallPixelBytes(p);
	}

	public static void FlipHorizontal(this SKBitmap a)
	{
		var p = a.Bytes;
		FlipBytesHorizontal(p, a.Width, a.Height);
		a.InstallPixelBytes(p);
	}

	static public void FlipBytesVertical(byte[] p, int width, int height)
	{
		int j, k;

		// Total length divided by row count is the byte length of one row, so each inner pass
		// swaps all of row j with row height - 1 - j. For height 4, rows 0↔3 and 1↔2 are swapped,
		// and the middle row of an odd height stays where it is.
		int bytesPerPixel = p.Length / height;
		int index, index2;
		byte val = 0;

		index = 0;
		index2 = 0;
		for (j = 0; j < height / 2; j++) //Reverse Height
		{
			for (k = 0; k < bytesPerPixel; k++)
			{
				int r = height - j - 1;
				index = j * bytesPerPixel + k;
				index2 = r * bytesPerPixel + k;
				val = p[index];
				p[index] = p[index2];
				p[index2] = val;
			}
		}
	}

	static public void FlipBytesHorizontal(byte[] p, int width, int height)
	{
		int j, k;

		// Derived as total length over pixel count, so an 80-byte 10x2 Bgra8888 buffer gives 4.
		// Rows must be packed, because each row is taken to be exactly width * bytesPerPixel long.
		int bytesPerPixel = p.Length / (width * height);
		int index, rowStart, theApos, theBpos;
		byte val = 0;

		int rowLength = width * bytesPerPixel;
		for (j = 0; j < height; j++)
		{
			rowStart = j * rowLength;
			// Swaps pixel k with pixel width - 1 - k byte by byte, which keeps each pixel's
			// channel order intact. The middle pixel of an odd width stays in place.
			for (k = 0; k < width / 2; k++) //Reverse Width
			{
				int r = width - k - 1;
				for (index = 0; index < bytesPerPixel; index++)
				{
					theApos = rowStart + k * bytesPerPixel + index;
					theBpos = rowStart + r * bytesPerPixel + index;
					val = p[theApos];
					p[theApos] = p[theBpos];
					p[theBpos] = val;
				}
			}
		}
	}

	/// <summary>
	/// With flipy false the bitmap's bytes come back unchanged. With flipy true they go through
	/// TransposeBytes, which yields one byte per pixel.
	/// </summary>
	public static byte[] GetPixelBytes(SKBitmap bitmap, bool flipy)
	{
		var p = bitmap.Bytes;
		if (!flipy)
			return p;

		return TransposeBytes(bitmap.Width, bitmap.Height, bitmap.BytesPerPixel, p);
	}

	/// <summary>
	/// Keeps only the first byte of each pixel and packs it into a width*height array in the same
	/// row-major order; for Bgra8888 that byte is blue. Example: width 2, bytePerPixel 4, pixel
	/// (1,1) reads p[1*4 + 1*8] = p[12] and writes gray[3].
	/// </summary>
	public static byte[] TransposeBytes(int width, int height, int bytePerPixel, byte[] p)
	{
		byte[] gray = new byte[width * height];
		int width_bp = width * bytePerPixel;
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int index = x * bytePerPixel + y * width_bp;
				int index2 = x + y * width;
				gray[index2] = p[index];
			}
		}

		return gray;
	}

	/// <summary>
	/// Each gray byte n becomes R=G=B=n plus the given alpha, so the output is four times the input
	/// length.
	/// </summary>
	public static byte[] ExpandGrayToRgba(byte[] data, byte a)
	{
		byte[] newdata = new byte[data.Length * 4];
		for (int i = 0; i < data.Length; i++)
		{
			var n = data[i];
			newdata[i * 4] = n;
			newdata[i * 4 + 1] = n;
			newdata[i * 4 + 2] = n;
			newdata[i * 4 + 3] = a;
		}
		return newdata;
	}

	/// <summary>
	/// The array stays pinned for as long as the bitmap uses it, and the release delegate frees the
	/// GCHandle when Skia lets go of the pixels. Until then callers must not reuse the array for
	/// anything else. Its length must cover height * RowBytes for the chosen color type. A null
	/// type falls back to the platform's native color type.
	/// </summary>
	public static SKBitmap CreateBitmapFromBytes(byte[] rawBytes, int width, int height, SKColorType? type)
	{
		GCHandle gch = GCHandle.Alloc(rawBytes, GCHandleType.Pinned);
		SKBitmap bitmap = new SKBitmap();
		if (type == null)
		{
			type = SKImageInfo.PlatformColorType;
		}
		var info = new SKImageInfo(width, height, type.Value, SKAlphaType.Unpremul);

		bitmap.InstallPixels(info, gch.AddrOfPinnedObject(), info.RowBytes, delegate { gch.Free(); }, null);
		return bitmap;
	}

	/// <summary>
	/// Uses the same pinning scheme as CreateBitmapFromBytes but keeps the bitmap's current Info,
	/// so the array must match the existing size and color type. The returned bool is
	/// InstallPixels' success flag.
	/// </summary>
	public static bool InstallPixelBytes(this SKBitmap a, byte[] pixels)
	{
		GCHandle gch = GCHandle.Alloc(pixels, GCHandleType.Pinned);
		var result = a.InstallPixels(a.Info, gch.AddrOfPinnedObject(),
			a.Info.RowBytes, delegate { gch.Free(); }, null);
		return result;
	}

	/// <summary>
	/// Reads the pixels as B, G, R, A per 4 bytes and returns a new Bgra8888 bitmap over the
	/// modified array. The source should already be 4-byte BGRA for the channels to line up. Alpha
	/// bytes are left untouched.
	/// </summary>
	public static SKBitmap ToGrayscale(this SKBitmap a)
	{
		var p = GetPixelBytes(a, false);
		for (var i = 0; i < p.Length / 4; i++)
		{
			var b = p[i * 4];
			var g = p[i * 4 + 1];
			var r = p[i * 4 + 2];
			// This is a weighted luma, truncated by the byte cast. Pure red (r=255) gives 0.3*255
			// = 76, pure green gives 150 and pure blue gives 28.
			var gray = (byte)(0.3f * r + 0.59f * g + 0.11 * b);
			p[i * 4] = gray;
			p[i * 4 + 1] = gray;
			p[i * 4 + 2] = gray;
		}
		return CreateBitmapFromBytes(p, a.Width, a.Height, SKColorType.Bgra8888);
	}

	/// <summary>
	/// 颜色蒙版漂白
	/// </summary>
	/// <param name="a"></param>
	/// <param name="t"></param>
	/// <returns></returns>
	static public SKColor LightenColor(SKColor a, float t)
	{
		// Moves each channel the fraction t of the way toward 255, truncating the step: red 100
		// with t 0.5 gives 100 + (int)(155*0.5) = 177. A t outside 0..1 overshoots, and
		// ClampToByte keeps the result in 0..255. Alpha becomes 255.
		var r = a.Red + (int)((255 - a.Red) * t);
		var g = a.Green + (int)((255 - a.Green) * t);
		var b = a.Blue + (int)((255 - a.Blue) * t);

		var res = new SKColor((byte)ClampToByte(r), (byte)ClampToByte(g), (byte)ClampToByte(b));

		return res;
	}

	/// <summary>
	/// 颜色蒙版变亮或变暗
	/// </summary>
	/// <param name="a"></param>
	/// <param name="t"></param>
	/// <returns></returns>
	static public SKColor OffsetColor(SKColor a, int t)
	{
		// Adds t to every channel and clamps each to 0..255, so t 20 on (250,100,0) gives
		// (255,120,20). The result is opaque whatever a's alpha was.
		var r = a.Red + t;
		var g = a.Green + t;
		var b = a.Blue + t;

		var res = new SKColor((byte)ClampToByte(r), (byte)ClampToByte(g), (byte)ClampToByte(b));

		return res;
	}

	/// <summary>
	/// 颜色蒙版变亮或变暗
	/// </summary>
	/// <param name="a"></param>
	/// <param name="t"></param>
	/// <returns></returns>
	static public SKColor OffsetColorBy(this SKColor a, int t)
	{
		// An extension form of the same clamped offset that OffsetColor computes.
		var r = a.Red + t;
		var g = a.Green + t;
		var b = a.Blue + t;

		var res = new SKColor((byte)ClampToByte(r), (byte)ClampToByte(g), (byte)ClampToByte(b));

		return res;
	}

	/// <summary>
	/// Maps a ratio onto a green-to-red ramp: 0 gives pure green, 1 gives pure red and 0.5 gives
	/// (127,127,0). Values outside 0..1 clamp to the ends, and blue is always 0.
	/// </summary>
	public static SKColor ColorFromRatio(float a)
	{
		var green = MathUtil.Clamp(255f - a * 255f, 0f, 255f);
		return new SKColor((byte)MathUtil.Clamp(a * 255f, 0f, 255f), (byte)green, (byte)0, (byte)255);
	}

	/// <summary>
	/// Mixes each channel linearly and truncates with the byte cast: opacity 0.25, top red 200 and
	/// bottom red 100 give 50 + 75 = 125. The result is opaque and the inputs' alpha is ignored.
	/// Opacity must stay in 0..1 for each sum to fit a byte.
	/// </summary>
	public static SKColor BlendColors(float opacity, SKColor top, SKColor bottom)
	{
		var r = opacity * top.Red + (1 - opacity) * bottom.Red;
		var g = opacity * top.Green + (1 - opacity) * bottom.Green;
		var b = opacity * top.Blue + (1 - opacity) * bottom.Blue;

		var result = new SKColor((byte)r, (byte)g, (byte)b, 255);
		return result;
	}

	/// <summary>
	/// The color offset helpers use this so that int arithmetic past either end saturates instead
	/// of wrapping when cast to byte.
	/// </summary>
	static public int ClampToByte(int a)
	{

		if (a < 0)
		{
			return 0;
		}

		if (a <= 255)
		{
			return a;
		}

		return 255;
	}

	/// <summary>
	/// Packs the color as 0xAARRGGBB. An alpha of 128 or more sets the sign bit, so opaque colors
	/// come out negative.
	/// </summary>
	static public int ToArgb(this SKColor a)
	{
		var s = (a.Alpha << 24) | (a.Red << 16) | (a.Green << 8) | a.Blue;
		return s;
	}

	/// <summary>
	/// Unpacks 0xAARRGGBB; each byte cast keeps only the low eight bits of the shifted value, so
	/// negative values from ToArgb round-trip. Example: 0xFF102030 gives A 255, R 16, G 32, B 48.
	/// </summary>
	static public SKColor FromArgb(int v)
	{
		var r = (byte)(v >> 16);
		var g = (byte)(v >> 8);
		var b = (byte)(v >> 0);
		var a = (byte)(v >> 24);

		var m = new SKColor(r, g, b, a);

		return m;
	}

	/// <summary>
	/// Null or empty input is first replaced by a stored default string. Seven-character input gets
	/// one substring replacement taken from stored strings. Anything SKColor.TryParse then rejects
	/// becomes LightGray, so bad text yields a color rather than an exception.
	/// </summary>
	static public SKColor ParseColor(this string v)
	{
		if (string.IsNullOrEmpty(v))
		{
			v = ResourceStrings.GetString(1582508818);
		}
		if (v.Length.Equals(7))
		{
			v = v.Replace(ResourceStrings.GetString(1582508800), ResourceStrings.GetString(1582508856));
		}
		SKColor s;
		if (!SKColor.TryParse(v, out s))
		{
			s = SKColors.LightGray;
		}
		return s;
	}

	/// <summary>
	/// 反色
	/// </summary>
	/// <param name="a"></param>
	/// <returns></returns>
	static public SKColor ToHsvColor(SKColor a)
	{
		// Rotates the hue half a turn while keeping HSV saturation and value. Pure red (255,0,0)
		// has hue 0, S 1 and V 1 and becomes hue 180, pure cyan. Alpha is forced to 255.
		float S;

		var max = Math.Max(a.Red, Math.Max(a.Green, a.Blue));
		var min = Math.Min(a.Red, Math.Min(a.Green, a.Blue));

		var h = a.Hue;
		// A max of zero means black, where saturation has no meaning, so it is set to 0 rather
		// than dividing by zero.
		S = (max == 0) ? (0) : (1f - (1f * min / max));
		var v = max / 255f;
		var res = SKColor.FromHsv((h + 180) % 360, S * 100f, v * 100f, 255);

		return res;
	}

	/// <summary>
	/// Negative sizes return null and fractional sizes are truncated. Callers that pass computed
	/// sizes must handle the null.
	/// </summary>
	static public SKBitmap CreateBitmap(float width, float height)
	{
		if (width < 0 || height < 0)
		{
			return null;
		}
		var bitmap = new SKBitmap((int)width, (int)height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
		return bitmap;
	}

	/// <summary>
	/// Channels divided by 255 already lie in 0..1, so the clamps only guard the range; red 51 maps
	/// to 0.2.
	/// </summary>
	static public Vector4 ToNormalizedColor(this SKColor a)
	{
		var r = MathUtil.Clamp(a.Red / 255f, 0.0f, 1.0f);
		var g = MathUtil.Clamp(a.Green / 255f, 0.0f, 1.0f);
		var b = MathUtil.Clamp(a.Blue / 255f, 0.0f, 1.0f);
		var m = MathUtil.Clamp(a.Alpha / 255f, 0.0f, 1.0f);
		return new Vector4(r, g, b, m);
	}

	/// <summary>
	/// Alpha is taken from the argument as given, unclamped, instead of from the color.
	/// </summary>
	static public Vector4 ToNormalizedColor(this SKColor a, float alpha)
	{
		var r = MathUtil.Clamp(a.Red / 255f, 0.0f, 1.0f);
		var g = MathUtil.Clamp(a.Green / 255f, 0.0f, 1.0f);
		var b = MathUtil.Clamp(a.Blue / 255f, 0.0f, 1.0f);
		return new Vector4(r, g, b, alpha);
	}

	static public Vector3 ToNormalizedRgb(this SKColor a)
	{
		var r = MathUtil.Clamp(a.Red / 255f, 0.0f, 1.0f);
		var g = MathUtil.Clamp(a.Green / 255f, 0.0f, 1.0f);
		var b = MathUtil.Clamp(a.Blue / 255f, 0.0f, 1.0f);
		return new Vector3(r, g, b);
	}

	/// <summary>
	/// Measures with left alignment, so the bounds are relative to the text origin on the baseline,
	/// and Top is negative for glyphs above it. Callers center text vertically by placing the
	/// baseline at centerY - MidY.
	/// </summary>
	static public SKRect MeasureTextBounds(SKFont font, string t)
	{
		SKRect bounds = new SKRect();
		using (var p = new SKPaint(font))
		{
			p.TextAlign = SKTextAlign.Left;
			p.MeasureText(t, ref bounds);
		}
		return bounds;
	}

	/// <summary>
	/// Performs the same greedy word wrap as DrawWrappedText without drawing, so both report the
	/// same size for the same input. Text is split on the stored line separators, then on spaces,
	/// then by SplitOperate for CJK fonts. A word that does not fit the rest of the line starts a
	/// new one. Height starts at TextSize, grows by FontSpacing per line and then drops half a
	/// spacing: TextSize 20, FontSpacing 24 and two lines give 20 + 48 - 12 = 56.
	/// </summary>
	static public SKSize MeasureWrappedText(SKFont a, string text, float maxWidth)
	{
		var lineHeight = 0.0f;
		var lineWidth = 0.0f;
		var height = 0.0f;
		var width = 0.0f;
		var gap = 0.0f;

		using (var p = new SKPaint(a))
		{
			p.TextAlign = SKTextAlign.Left;
			// The separator's width is measured once and added after every word, including the
			// last one on a line.
			gap = p.MeasureText(ResourceStrings.GetString(1582503020));
			lineHeight = p.TextSize;
			height = p.FontSpacing;
			var l = 0;
			var lines = text.Split(new[] { ResourceStrings.GetString(1582508923), ResourceStrings.GetString(1582508914), ResourceStrings.GetString(1582505973) }, StringSplitOptions.None);
			foreach (var line in lines)
			{
				var words = line.Split(' ');
				if (ThemeConfig.IsCjkFont)
				{
					words = SplitOperate(words, maxWidth);
				}
				foreach (var word in words)
				{
					var wordWidth = p.MeasureText(word);
					if (wordWidth > maxWidth - lineWidth)
					{
						lineHeight += height;
						l++;
						width = lineWidth;
						lineWidth = 0.0f;
					}
					lineWidth += wordWidth + gap;
				}
				lineHeight += height;
				l++;
				width = lineWidth;
				lineWidth = 0.0f;
			}
			if (lineHeight > height)
				lineHeight -= height / 2.0f; // strip away some internal line height
			var resultWidth = maxWidth;
			// Only a single unwrapped line that leaves more than 20 units free is narrowed, to its
			// width plus 10. Every other case reports the full maxWidth. The line width used here
			// includes the trailing gap.
			if (l == 1 && lines.Length == 1 && width < maxWidth - 20.0f)
				resultWidth = width + 10.0f;
			return new SKSize(resultWidth, lineHeight);
		}
	}

	/// <summary>
	/// Breaks CJK text into pieces short enough to wrap. Words first go through the font handler's
	/// segmentation when one is set. Anything longer than maxWidth / FontSize characters is then
	/// cut into chunks: with maxWidth 100 and FontSize 12 the limit is 8, so a 20-character word
	/// becomes 8, 8 and 4. The limit never drops below 1.
	/// </summary>
	private static string[] SplitOperate(string[] words, float maxWidth)
	{
		if (ThemeConfig.FontHandler != null)
		{
			var moreWords = new List<string>();

			foreach (var word in words)
			{
				var splits = ThemeConfig.FontHandler?.Words(word);

				moreWords.AddRange(splits);
			}

			words = moreWords.ToArray();
		}

		var maxWords = Math.Max(1, (int)((float)maxWidth / ThemeConfig.FontSize));
		var newWords = new List<string>();

		foreach (var a in words)
		{
			if (a.Length <= maxWords)
			{
				newWords.Add(a);
			}
			else
			{
				for (var j = 0; j < a.Length; j += maxWords)
				{
					newWords.Add(a.Substring(j, Math.Min(maxWords, a.Length - j)));
				}
			}
		}

		return newWords.ToArray();
	}

	/// <summary>
	/// Runs the same layout pass as MeasureWrappedText and draws each word at the current pen
	/// position offset by maxRect's top-left. The first baseline therefore sits TextSize below Top.
	/// Text is not clipped to maxRect's height, and the returned size tells callers how much space
	/// was used.
	/// </summary>
	static public SKSize DrawWrappedText(this SKCanvas a, SKFont font, string text, SKRect maxRect, SKColor color)
	{
		float maxWidth = maxRect.Width;
		float lineHeight;
		float lineWidth = 0.0f;
		float height;
		float width = 0.0f;
		float gap = 0.0f;
		using (var p = new SKPaint(font) { TextAlign = SKTextAlign.Left, Color = color })
		{
			gap = p.MeasureText(ResourceStrings.GetString(1582503020));
			lineHeight = p.TextSize;
			height = p.FontSpacing;
			var l = 0;
			var lines = text.Split(new[] { ResourceStrings.GetString(1582508923), ResourceStrings.GetString(1582508914), ResourceStrings.GetString(1582505973) }, StringSplitOptions.None);
			foreach (var line in lines)
			{
				var words = line.Split(' ');
				if (ThemeConfig.IsCjkFont)
				{
					words = SplitOperate(words, maxRect.Width);
				}
				foreach (var word in words)
				{
					var wordWidth = p.MeasureText(word);
					if (wordWidth > maxWidth - lineWidth)
					{
						lineHeight += height;
						l++;
						width = lineWidth;
						lineWidth = 0.0f;
					}
					a.DrawText(word, lineWidth + maxRect.Left, lineHeight + maxRect.Top, p);
					lineWidth += wordWidth + gap;
				}
				lineHeight += height;
				l++;
				width = lineWidth;
				lineWidth = 0.0f;
			}
			if (lineHeight > height)
				lineHeight -= height / 2.0f; // strip away some internal line height
			var resultWidth = maxWidth;
			if (l == 1 && lines.Length == 1 && width < maxWidth - 20.0f)
				resultWidth = width + 10.0f;
			return new SKSize(resultWidth, lineHeight);
		}
	}

	/// <summary>
	/// Shrinks the font one unit at a time, starting from 1.1 times the rect height, until the
	/// measured bounds fit within the rect minus space in both directions. It then draws the text
	/// centered on the rect. After the first shrink the typeface comes from
	/// ThemeConfig.ResolveFont(t) instead of the font argument. Each replaced SKFont is disposed,
	/// and the final one is disposed at the end.
	/// </summary>
	static public void DrawFittedText(this SKCanvas a, string t, SKFont font, SKColor color, SKRect rect, int space, bool anti)
	{
		var mf = rect.Height * 1.1f;
		SKFont newFont = new SKFont(font.Typeface, mf, 1f, 0f);

		while (true)
		{
			var size01 = MeasureTextBounds(newFont, t);
			if (size01.Width > rect.Width - space || size01.Height > rect.Height - space)
			{
				mf = mf - 1;
				newFont.Dispose();
				newFont = new SKFont(ThemeConfig.ResolveFont(t).Typeface, mf, 1f, 0f);
				continue;
			}

			using (var p = new SKPaint(newFont))
			{
				p.Color = color;
				p.IsAntialias = anti;
				p.TextAlign = SKTextAlign.Center;
				var textSize = MeasureTextBounds(newFont, t);
				// Subtracting the bounds' MidY moves the baseline so that the glyphs' visual
				// middle lands on rect.MidY.
				a.DrawText(t, rect.MidX, rect.MidY - textSize.MidY, newFont, p);
			}

			break;
		}
		newFont.Dispose();
	}

	/// <summary>
	/// Height is the larger of the paint's text size and the measured height, and the baseline sits
	/// half the leftover space above the rect bottom. For a 40-high rect and h 20 the baseline is
	/// 10 above Bottom.
	/// </summary>
	static public void DrawCenteredText(this SKCanvas a, SKRect rect, string t, SKFont font, SKPaint paint)
	{
		var textSize = MeasureTextBounds(font, t);
		var h = Math.Max(paint.TextSize, textSize.Height);
		var textX = rect.Left + (rect.Width - textSize.Width) / 2f;
		var textY = rect.Bottom - (rect.Height - h) / 2.0f;
		a.DrawText(t, textX, textY, font, paint);
	}

	/// <summary>
	/// Builds a chevron-shaped bar in the rect's local coordinates, inset by barLineWidth. The left
	/// end is either a straight edge or a notch reaching barHeadWidth inward at mid-height. The
	/// right end is either straight or a point at mid-height. The points are then shifted by r's
	/// top-left and filled.
	/// </summary>
	static public void DrawArrowHead(this SKCanvas a, SKRect r, SKColor c, float barHeadWidth, float barLineWidth, bool flatLeft, bool flatRight)
	{
		SKPoint[] points;

		using (var p = new SKPaint())
		{
			p.Color = c;
			p.Style = SKPaintStyle.Fill;
			p.IsAntialias = true;
			var height = r.Height;
			var width = r.Width;
			var list2 = flatLeft
				? new SKPoint[2] { new SKPoint(barLineWidth, barLineWidth), new SKPoint(barLineWidth, height - barLineWidth) }
				: new SKPoint[3] { new SKPoint(barLineWidth, barLineWidth), new SKPoint(barHeadWidth + barLineWidth, height / 2), new SKPoint(barLineWidth, height - barLineWidth) };
			var list3 = flatRight
				? new SKPoint[2] { new SKPoint(width - barLineWidth, height - barLineWidth), new SKPoint(width - barLineWidth, barLineWidth) }
				: new SKPoint[3] { new SKPoint(width - barHeadWidth - barLineWidth, height - barLineWidth), new SKPoint(width - barLineWidth, height / 2), new SKPoint(width - barHeadWidth - barLineWidth, barLineWidth) };

			points = new SKPoint[list2.Length + list3.Length];
			var index = 0;
			for (var i = 0; i < list2.Length; i++)
			{
				points[index] = new SKPoint(list2[i].X + r.Left, list2[i].Y + r.Top);
				index++;
			}
			for (var j = 0; j < list3.Length; j++)
			{
				points[index] = new SKPoint(list3[j].X + r.Left, list3[j].Y + r.Top);
				index++;
			}

			if (barLineWidth > 0)
			{
				// OffsetPolygon reads the curve style from the shared settings, so the style is
				// set to Rounded only around that call and restored right after. Anything else
				// reading the setting in between would see Rounded.
				var a1 = AppSettings.Current().CurveOffsetType;
				AppSettings.Current().CurveOffsetType = FCore.pelleria.CurveOffsetType.Rounded;

				// Offsets the polygon by barLineWidth with rounded joins, and the returned outline
				// replaces the original points.
				var t = GeometryUtil.OffsetPolygon(points.Select(pt => new Vector2(pt.X, pt.Y)).ToList(), barLineWidth);

				AppSettings.Current().CurveOffsetType = a1;

				points = t.Select(pt => new SKPoint(pt.X, pt.Y)).ToArray();
			}

			using (var path = new SKPath())
			{
				// 添加路径
				path.AddPoly(points, true);

				a.DrawPath(path, p);
			}
		}
	}

	/// <summary>
	/// FileMode.Create replaces any existing file at path.
	/// </summary>
	public static void SaveAsPng(this SKBitmap a, string path)
	{
		using (var stream = new FileStream(path, FileMode.Create))
		{
			a.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
		}
	}

	public static void WritePngTo(this SKBitmap a, Stream stream)
	{
		a.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
	}

	/// <summary>
	/// Compares HSL lightness from GetLightness: black (0) and white (1) differ by 1 and count as
	/// distinct, while two grays closer than 0.3 apart do not.
	/// </summary>
	public static bool AreColorsDistinct(SKColor a, SKColor b)
	{
		return Math.Abs(GetLightness(a) - GetLightness(b)) >= 0.3f;
	}

	/// <summary>
	/// The font's Size is set to fontSize for measuring and drawing and restored before returning,
	/// so the passed SKFont changes during the call. The bitmap is the text bounds plus 20 wide and
	/// plus 10 high, cleared to tintColor, with the text centered. A padding above 0 also draws a
	/// border of that stroke width in textColor.
	/// </summary>
	public static SKBitmap CreateTextBitmap(string text, SKFont fnt, float fontSize, SKColor tintColor, SKColor textColor, float padding, bool anti)
	{
		var oldFntSize = fnt.Size;
		fnt.Size = fontSize;
		var size = MeasureTextBounds(fnt, text);

		var wid = size.Width;

		int w = (int)wid + 20, h = (int)size.Height + 10;

		var bitmap = CreateBitmap(w, h);
		using (var gfx = new SKCanvas(bitmap))
		{
			gfx.Clear(tintColor);
			using (var p = new SKPaint(fnt))
			{
				p.IsAntialias = anti;
				p.TextAlign = SKTextAlign.Center;
				p.Color = textColor;
				gfx.DrawText(text, w / 2, h / 2 - size.MidY, p);

				if (padding > 0)
				{
					using (var x = new SKPaint())
					{
						x.IsAntialias = anti;
						x.StrokeWidth = padding;
						x.Color = textColor;
						x.Style = SKPaintStyle.Stroke;
						gfx.DrawRect(0, 0, bitmap.Width - 1, bitmap.Height - 1, x);
					}
				}
			}
		}
		fnt.Size = oldFntSize;
		return bitmap;
	}

	/// <summary>
	/// The rounded background starts at x and is centered vertically on y, padded by 4 on all
	/// sides. The corner radius is capped at half the text height. Text is left-aligned at x +
	/// padding.
	/// </summary>
	static public void DrawLabelWithBackground(this SKCanvas a, string text, float x, float y, float radius, SKFont font, SKColor textColor, SKColor outlineColor)
	{
		var size = MeasureTextBounds(font, text);
		var padding = 4f;
		var r = new SKRect(x, y - size.Height / 2 - padding, x + size.Width + 2 * padding, y + size.Height / 2 + padding);
		var cornerRadius = Math.Min(radius, size.Height / 2);

		using (var bg = new SKPaint(font))
		{
			bg.IsAntialias = true;
			bg.Color = outlineColor;
			bg.Style = SKPaintStyle.Fill;
			a.DrawRoundRect(r, cornerRadius, cornerRadius, bg);
		}

		using (var bg = new SKPaint(font))
		{
			bg.IsAntialias = true;
			bg.Color = textColor;
			bg.TextAlign = SKTextAlign.Left;
			a.DrawText(text, x + padding, y - size.MidY, bg);
		}
	}

	/// <summary>
	/// Works like DrawLabelWithBackground, but both the box and the text are centered on (x, y) in
	/// both directions.
	/// </summary>
	static public void DrawCenteredLabel(this SKCanvas a, string text, float x, float y, float radius, SKFont font, SKColor textColor, SKColor outlineColor)
	{
		var size = MeasureTextBounds(font, text);
		var padding = 4f;
		var r = new SKRect(x - size.Width / 2 - padding, y - size.Height / 2 - padding, x + size.Width / 2 + padding, y + size.Height / 2 + padding);
		var cornerRadius = Math.Min(radius, size.Height / 2);

		using (var bg = new SKPaint(font))
		{
			bg.IsAntialias = true;
			bg.IsAntialias = true;
			bg.Color = outlineColor;
			bg.Style = SKPaintStyle.Fill;
			a.DrawRoundRect(r, cornerRadius, cornerRadius, bg);
		}

		using (var bg = new SKPaint(font))
		{
			bg.Color = textColor;
			bg.TextAlign = SKTextAlign.Center;

			a.DrawText(text, x, y - size.MidY, bg);
		}
	}

	/// <summary>
	/// Fills the current local clip area, inset by 2 on each side, as a rounded rectangle; the
	/// radius is capped at half the clip height, so short areas become a pill. The rect starts at
	/// (2,2) rather than at the clip's own origin.
	/// </summary>
	static public void FillRoundedBackground(this SKCanvas a, SKColor backgroundColor, float bigRadius)
	{
		var bounds = a.LocalClipBounds;
		var radius = Math.Min(bigRadius, bounds.Height / 2);
		using (var background = new SKPaint())
		{
			background.IsAntialias = true;
			background.IsAntialias = true;
			background.Color = backgroundColor;
			background.Style = SKPaintStyle.Fill;
			a.DrawRoundRect(2, 2, bounds.Width - 4, bounds.Height - 4, radius, radius, background);
		}

	}

	/// <summary>
	/// Stretches the whole source to exactly width x height, so the aspect ratio changes when the
	/// proportions differ.
	/// </summary>
	static public SKBitmap ResizeBitmap(SKBitmap a, int width, int height)
	{
		var s = new SKRect(0, 0, a.Width, a.Height);
		var t = new SKRect(0, 0, width, height);
		var bitmap = CreateBitmap(width, height);
		using (var gfx = new SKCanvas(bitmap))
		{

			using (var bg = new SKPaint()
						{ IsAntialias = true, FilterQuality = SKFilterQuality.High }
			)
			{
				gfx.DrawBitmap(a, s, t, bg);
			}
		}

		return bitmap;
	}

	static public SKBitmap ResizeBitmapTo(this SKBitmap a, int wide, int height)
	{
		return ResizeBitmap(a, wide, height);
	}


	/// <summary>
	/// Keeps the aspect ratio: a 200x100 bitmap scaled to width 50 gets height 25. Fractional
	/// heights are truncated by CreateBitmap, while the draw rect keeps the exact value.
	/// </summary>
	static public SKBitmap ScaleBitmapToWidth(SKBitmap a, int setWidth)
	{
		var setHeight = (float)(a.Height * setWidth) / (float)a.Width;
		var s = new SKRect(0, 0, a.Width, a.Height);
		var t = new SKRect(0, 0, setWidth, setHeight);
		var bitmap = CreateBitmap(setWidth, setHeight);
		using (var gfx = new SKCanvas(bitmap))
		{
			using (var bg = new SKPaint() { IsAntialias = true, FilterQuality = SKFilterQuality.High })
			{
				gfx.DrawBitmap(a, s, t, bg);
			}
		}
		return bitmap;
	}


	/// <summary>
	/// Scales the source uniformly so that it covers the whole target, centers it and crops the
	/// excess. A 400x200 source fitted into 100x100 has the wider ratio, so it is scaled to height
	/// 100 and width 200 and drawn from x -50 to 150.
	/// </summary>
	static public SKBitmap FitBitmapCentered(SKBitmap a, int width, int height)
	{
		var bitmap = CreateBitmap(width, height);
		float srcWidth = a.Width;
		float dstWidth = width;
		float srcHeight = a.Height;
		float dstHeight = height;

		using (var gfx = new SKCanvas(bitmap))
		{
			using (var bg = new SKPaint()
			{
				IsAntialias = true,
				FilterQuality = SKFilterQuality.High,
			})
			{
				SKRect destTarget;
				if (srcWidth / srcHeight > dstWidth / dstHeight)
				{
					srcWidth = dstHeight / srcHeight * srcWidth;
					srcHeight = dstHeight;
					var left = dstWidth / 2f - srcWidth / 2f;
					destTarget = new SKRect(left, 0, left + srcWidth, srcHeight);
				}
				else
				{
					srcHeight = dstWidth / srcWidth * srcHeight;
					srcWidth = dstWidth;
					var top = dstHeight / 2f - srcHeight / 2f;
					destTarget = new SKRect(0, top, srcWidth, top + srcHeight);
				}
				gfx.DrawBitmap(a, destTarget, bg);
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Finds the min and max of three ints with at most three comparisons. When third exceeds max
	/// it cannot also be below min, hence the early return.
	/// </summary>
	private static void GetMinMax(out int min, out int max, int first, int second, int third)
	{
		if (first > second)
		{
			max = first;
			min = second;
		}
		else
		{
			max = second;
			min = first;
		}

		if (third > max)
		{
			max = third;
			return;
		}
		if (third < min)
		{
			min = third;
		}
	}

	/// <summary>
	/// Returns HSL lightness as (max + min) / 510: pure red (255,0,0) gives 0.5, white gives 1 and
	/// black gives 0. The order in which channels reach GetMinMax does not affect min or max.
	/// </summary>
	public static float GetLightness(SKColor a)
	{
		int min;
		int max;
		GetMinMax(out min, out max, a.Red, a.Blue, a.Green);
		return (max + min) / 510f;
	}

	/// <summary>
	/// Draws an isometric box whose bottom front corner is (x, y). Three quads form the left face,
	/// the right face and the top; the side faces rise by height and slant up by half their width.
	/// Shaded mode fills the left face 20 lighter, the right face in the base color and the top 20
	/// darker. Otherwise the three outlines are stroked.
	/// </summary>
	static public void DrawCubeIcon(this SKCanvas a, SKColor edgeColor, float x, float y, float leftWidth, float rightWidth, float height, bool shaded)
	{
		SKPoint d1 = new SKPoint(x - leftWidth, y - 0.5f * leftWidth);
		SKPoint d2 = new SKPoint(x - leftWidth, y - 0.5f * leftWidth - height);
		SKPoint d3 = new SKPoint(x + rightWidth, y - 0.5f * rightWidth);
		SKPoint d4 = new SKPoint(x + rightWidth, y - 0.5f * rightWidth - height);
		SKPoint d5 = new SKPoint(x, y);
		SKPoint d6 = new SKPoint(x, y - height);
		// This is the back top corner. It sits leftWidth left of d4 and half the summed widths
		// above the front top edge, which closes the top face.
		SKPoint d7 = new SKPoint(x - leftWidth + rightWidth, y - height - 0.5f * (rightWidth + leftWidth));

		using var pf2 = new SKPath();
		pf2.AddPoly(new SKPoint[4] { d2, d6, d5, d1 }, true);
		using var pf3 = new SKPath();
		pf3.AddPoly(new SKPoint[4] { d5, d6, d4, d3 }, true);
		using var pf1 = new SKPath();
		pf1.AddPoly(new SKPoint[4] { d6, d2, d7, d4 }, true);

		if (shaded)
		{
			var color1 = edgeColor;
			var color2 = OffsetColor(color1, 20);
			var color3 = OffsetColor(color1, -20);

			using (var p = new SKPaint())
			{
				p.IsAntialias = true;
				p.Style = SKPaintStyle.Fill;
				p.Color = color2;
				a.DrawPath(pf2, p);
				p.Color = color1;
				a.DrawPath(pf3, p);
				p.Color = color3;
				a.DrawPath(pf1, p);
			}
			return;
		}

		using (var p = new SKPaint())
		{
			p.Color = edgeColor;
			p.IsAntialias = true;
			p.Style = SKPaintStyle.Stroke;

			a.DrawPath(pf2, p);
			a.DrawPath(pf3, p);
			a.DrawPath(pf1, p);
		}
	}

	/// <summary>
	/// The closed polygon is always stroked and filled.
	/// </summary>
	public static void DrawPolygon(this SKCanvas a, SKPoint[] vertices, SKColor color, bool fill, bool aa)
	{
		using (var p = new SKPaint())
		{
			p.IsAntialias = aa;
			p.Color = color;
			p.Style = SKPaintStyle.StrokeAndFill;
			// A transparent color would normally leave the canvas unchanged, but the Src blend
			// mode writes it directly, so the polygon area is cleared instead.
			if (color == SKColors.Transparent)
			{
				p.BlendMode = SKBlendMode.Src;
			}
			using (var path = new SKPath())
			{
				path.AddPoly(vertices, true);
				a.DrawPath(path, p);
			}
		}
	}

	/// <summary>
	/// For the fill color, arrow takes precedence over outline, which takes precedence over the
	/// default object color, and fade then lightens the result by 40. The fill is a linear gradient
	/// from that color to 10 lighter across the vertices' bounding box. A LightGray outline of the
	/// same polygon follows.
	/// </summary>
	public static void FillPolygonGradient(this SKCanvas a, SKPoint[] vertices, bool outline, bool fade, bool arrow)
	{

		using (var p = new SKPaint())
		{
			p.Style = SKPaintStyle.Fill;
			p.IsAntialias = true;
			SKColor color = AppSettings.Current().ObjectDefaultColor;
			if (outline)
			{
				color = AppSettings.Current().NodeColor;
			}
			if (arrow)
			{
				color = AppSettings.Current().NodeLineColor;
			}
			if (fade)
			{
				color = color.OffsetColorBy(40);
			}

			p.Shader = SKShader.CreateLinearGradient(
				new SKPoint(vertices.Min(v => v.X), vertices.Min(v => v.Y)), // 线性渐变起点
				new SKPoint(vertices.Max(v => v.X), vertices.Max(v => v.Y)), // 线性渐变终点
				new SKColor[] { color, OffsetColor(color, 10) }, // 渐变色数组
				new float[] { 0f, 1f },
				SKShaderTileMode.Repeat
			);

			using (var path = new SKPath())
			{
				// 添加路径
				path.AddPoly(vertices, true);
				a.DrawPath(path, p);
			}
		}
		using (var p = new SKPaint())
		{
			p.IsAntialias = true;
			p.Style = SKPaintStyle.Stroke;
			p.Color = SKColors.LightGray;
			using (var path = new SKPath())
			{
				// 添加路径
				path.AddPoly(vertices, true);
				a.DrawPath(path, p);
			}
		}
	}

	/// <summary>
	/// Draws a tapered bar from p1 to p2 that is line wide at p1 and size wide at p2, measured
	/// across the segment. The angle -atan2(dx, dy) turns the x axis perpendicular to the segment,
	/// so the ±half-width offsets land on either side of it. For a segment going straight down (dx
	/// 0) the angle is 0 and the offsets stay horizontal.
	/// </summary>
	static public void DrawLineBar(SKCanvas a, SKPoint p1, SKPoint p2, float line, float size)
	{
		var angle = -(float)Math.Atan2(p2.X - p1.X, p2.Y - p1.Y);
		var rotation = RotationMatrix.FromAxisAngle(Vector3.UnitZ, angle);

		var linePositionX = Vector2.Transform(new Vector2(-line / 2f, 0f), rotation);
		var linePositionX1 = Vector2.Transform(new Vector2(line / 2f, 0f), rotation);
		var sizePositionX = Vector2.Transform(new Vector2(size / 2f, 0f), rotation);
		var sizePositionX1 = Vector2.Transform(new Vector2(-size / 2f, 0f), rotation);

		// Corners are truncated to whole pixels before the quad is built.
		var sky1 = new SKPoint((float)(int)(p1.X + linePositionX.X), (float)(int)(p1.Y + linePositionX.Y));
		var sky2 = new SKPoint((float)(int)(p1.X + linePositionX1.X), (float)(int)(p1.Y + linePositionX1.Y));
		var sky3 = new SKPoint((float)(int)(p2.X + sizePositionX.X), (float)(int)(p2.Y + sizePositionX.Y));
		var sky4 = new SKPoint((float)(int)(p2.X + sizePositionX1.X), (float)(int)(p2.Y + sizePositionX1.Y));

		SKPoint[] points = new SKPoint[4] { sky1, sky2, sky3, sky4 };

		using (var p = new SKPaint())
		{
			p.Style = SKPaintStyle.Fill;
			p.IsAntialias = true;

			var par = AppSettings.Current().NodeLineColor;

			var maxX = MathUtil.Max4(sky1.X, sky2.X, sky3.X, sky4.X);
			var minX = MathUtil.Min4(sky1.X, sky2.X, sky3.X, sky4.X);
			var minY = MathUtil.Min4(sky1.Y, sky2.Y, sky3.Y, sky4.Y);

			// The gradient runs horizontally across the quad's bounding box, from the line color
			// to 50 lighter.
			p.Shader = SKShader.CreateLinearGradient(
				new SKPoint(minX, minY),
				new SKPoint(maxX, minY),
				new SKColor[] { par, OffsetColor(par, 50) },
				new float[] { 0f, 1f },
				SKShaderTileMode.Repeat
			);

			using (var path = new SKPath())
			{
				// 添加路径
				path.AddPoly(points, true);

				a.DrawPath(path, p);
			}
		}

		using (var p = new SKPaint())
		{
			p.IsAntialias = true;
			p.Style = SKPaintStyle.Stroke;
			p.Color = SKColors.LightGray;

			using (var path = new SKPath())
			{
				// 添加路径
				path.AddPoly(points, true);

				a.DrawPath(path, p);
			}
		}
	}

	/// <summary>
	/// Uses the shared node color from the current settings.
	/// </summary>
	public static void DrawNodeDot(SKCanvas a, SKPoint p, float size)
	{
		DrawNodeDot(a, p, size, AppSettings.Current().NodeColor);
	}

	/// <summary>
	/// size is a diameter: a filled circle of radius size/2 gets a LightGray outline on top.
	/// </summary>
	public static void DrawNodeDot(SKCanvas a, SKPoint p, float size, SKColor c)
	{
		using (var radius = new SKPaint())
		{
			radius.IsAntialias = true;
			radius.Style = SKPaintStyle.Fill;
			radius.Color = c;
			a.DrawCircle(p, (float)size / 2, radius);
		}

		using (var outline = new SKPaint())
		{
			outline.IsAntialias = true;
			outline.Style = SKPaintStyle.Stroke;
			outline.Color = SKColors.LightGray;
			a.DrawCircle(p, (float)size / 2, outline);
		}
	}

	/// <summary>
	/// Draws two black arrows from the segment's midpoint out to p1 and p2. A non-empty label goes
	/// near the midpoint, pushed 10 down when the x values differ and 10 right when the y values
	/// differ. A horizontal segment therefore gets its label 10 below the middle.
	/// </summary>
	static public void DrawLabeledConnector(SKCanvas a, SKPoint p1, SKPoint p2, string word)
	{
		var pA = new SKPoint(0.5f * (p1.X + p2.X), 0.5f * (p1.Y + p2.Y));

		a.DrawArrow(pA, p1, SKColors.Black, 1);
		a.DrawArrow(pA, p2, SKColors.Black, 1);

		if (string.IsNullOrEmpty(word))
		{
			return;
		}
		using var b = new SKPaint();
		b.IsAntialias = true;
		b.Color = SKColors.Black;
		float mD = 0;
		float y1 = 0;
		if (p1.X != p2.X) y1 = 10;
		if (p1.Y != p2.Y) mD = 10;
		var m1 = new SKPoint(0.5f * (p1.X + p2.X) + mD, 0.5f * (p1.Y + p2.Y) + y1);
		a.DrawTextAt(b, m1, word);
	}

	/// <summary>
	/// Strokes p1–p2 and p3–p2, which meet at p2. It then closes them with a line between the
	/// points 5 * size along each leg from p2; with size 2 that line joins points 10 from the
	/// corner.
	/// </summary>
	static public void DrawArrowTips(SKColor color, SKCanvas a, SKPoint p1, SKPoint p2, SKPoint p3, float size)
	{
		using var b = new SKPaint();
		b.Style = SKPaintStyle.Stroke;
		b.StrokeWidth = size;
		b.Color = color;
		b.IsAntialias = true;
		a.DrawLine(p1, p2, b);
		a.DrawLine(p3, p2, b);
		var linePosition1 = p2.ToPointVector();

		var linePosition2 = p1.ToPointVector() - linePosition1;
		var linePosition3 = p3.ToPointVector() - linePosition1;
		var tip1 = linePosition1 + linePosition2.Normalized() * size * 5f;
		var tip2 = linePosition1 + linePosition3.Normalized() * size * 5f;
		a.DrawLine(ToSkPoint(tip2), ToSkPoint(tip1), b);

	}

	/// <summary>
	/// Any color other than black draws its arrows at thickness 2 instead of 1. The label text
	/// stays black.
	/// </summary>
	static public void DrawLabeledConnector(SKColor color, SKCanvas a, SKPoint p1, SKPoint p2, string word)
	{
		var pA = new SKPoint(0.5f * (p1.X + p2.X), 0.5f * (p1.Y + p2.Y));
		float thickness = 1;
		if (!color.Equals(SKColors.Black))
		{
			thickness = 2;
		}
		a.DrawArrow(pA, p1, color, thickness);
		a.DrawArrow(pA, p2, color, thickness);

		if (string.IsNullOrEmpty(word))
		{
			return;
		}
		using var paint = new SKPaint();
		paint.IsAntialias = true;
		paint.Color = SKColors.Black;
		float x0 = 0;
		float x1 = 0;
		if (p1.X != p2.X) x1 = 10;
		if (p1.Y != p2.Y) x0 = 10;
		var t = new SKPoint(0.5f * (p1.X + p2.X) + x0, 0.5f * (p1.Y + p2.Y) + x1);
		a.DrawTextAt(paint, t, word);
	}

	/// <summary>
	/// Head length is 4 + 2 * (int)thickness and half-width is (headLength - 2) / 2 in integer
	/// math: thickness 1 gives 6 and 2, thickness 5 gives 14 and 6. The shaft stops at the head's
	/// base, so a thick stroke does not poke through the tip. The head is a filled triangle from p2
	/// to two corners beside that base.
	/// </summary>
	static public void DrawArrow(this SKCanvas a, SKPoint p1, SKPoint p2, SKColor cc, float thickness)
	{
		var startPos = new Vector2(p1.X, p1.Y);
		var endPos = new Vector2(p2.X, p2.Y);
		var headLength = 4 + (int)thickness * 2;
		var headHalfWidth = (headLength - 2) / 2;

		var headBase = endPos + (startPos - endPos).Normalized() * (float)headLength;
		var side = (endPos - startPos).Normalized() * (float)headHalfWidth;
		// Rotating side by ±90 degrees gives the two perpendicular offsets for the corners at the
		// head's base.
		var corner1 = headBase + new Vector2(-side.Y, side.X);
		var corner2 = headBase + new Vector2(side.Y, -side.X);

		using (var line = new SKPaint())
		{
			line.Style = SKPaintStyle.Stroke;
			line.StrokeWidth = thickness;
			line.Color = cc;
			line.IsAntialias = true;

			a.DrawLine(p1, new SKPoint(headBase.X, headBase.Y), line);
		}

		//Draw arrow
		var arrowPos = new SKPoint[3] { p2, new SKPoint(corner1.X, corner1.Y), new SKPoint(corner2.X, corner2.Y) };
		a.DrawPolygon(arrowPos, cc, true, true);
	}

	/// <summary>
	/// Nothing is drawn for a non-positive length. The arrow is shifted 5 right or left of the
	/// given points and drawn with thickness 5. A label built from length and value with stored
	/// format strings is centered 20 plus half its width beyond start.X on the same side, halfway
	/// down the line.
	/// </summary>
	static public void DrawDimensionLine(this SKCanvas a, SKPoint start, SKPoint end, SKColor lineColor, float value, float length, bool rightSide)
	{
		if (length <= 0)
		{
			return;
		}

		var offset = -5f;
		if (rightSide)
		{
			offset = 5f;
		}
		a.DrawArrow(new SKPoint(start.X + offset, start.Y), new SKPoint(end.X + offset, end.Y), lineColor, 5f);

		var valueString = length.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582508850) + value.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582508839);
		var size = MeasureTextBounds(ThemeConfig.ResolveFont(valueString), valueString);
		var y = (start.Y + end.Y) / 2f;
		var x = start.X + 20f + (int)size.Width / 2;
		if (!rightSide)
		{
			x = start.X - 20f - (int)size.Width / 2;
		}
		a.DrawCenteredLabel(valueString, x, y, 4f, ThemeConfig.ResolveFont(valueString), ThemeConfig.GetContrastTextColor(), lineColor);
	}

	/// <summary>
	/// Centers text on p1. The local named theX holds the baseline y (p1.Y - MidY) and theY holds
	/// the left x (p1.X - half the width), and DrawText receives theY as x and theX as y. The font
	/// comes from ThemeConfig.ResolveFont(t), not from the paint.
	/// </summary>
	static public void DrawTextAt(this SKCanvas a, SKPaint paint02, SKPoint p1, string t)
	{
		var fnt = ThemeConfig.ResolveFont(t);
		var size = MeasureTextBounds(fnt, t);
		var theX = p1.Y - size.MidY;
		var theY = p1.X - size.Width / 2;
		a.DrawText(t, theY, theX, fnt, paint02);
	}

	/// <summary>
	/// SKColor.Empty maps to a stored fallback string. Otherwise a stored prefix is followed by
	/// red, green and blue, each formatted with a stored format string, and alpha is left out.
	/// </summary>
	static public string ToHexString(this SKColor c)
	{
		if (c.Equals(SKColor.Empty))
		{
			return ResourceStrings.GetString(1582508818);
		}
		var objs = ResourceStrings.GetString(1582508800);
		var r = c.Red.ToString(ResourceStrings.GetString(1582509018));
		var g = c.Green.ToString(ResourceStrings.GetString(1582509018));
		var b = c.Blue.ToString(ResourceStrings.GetString(1582509018));
		var m = objs + r + g + b;
		return m;
	}

	//生成一个指定颜色的色带，分段显示，每段显示一个直方图
	static public SKBitmap CreateBarChart(int imgWid, int imgHei, int[] data, SKColor color)
	{
		// Each entry gets a horizontal band imgHei / data.Length high, filled from the left edge
		// for value / max of the width. With four entries in a 100-high image each band is 25
		// high, and the largest entry spans the full width. Empty data returns the blank bitmap.
		var img = CreateBitmap(imgWid, imgHei);
		if (data.Length == 0)
		{
			return img;
		}
		var num = (float)imgHei / (float)data.Length;
		float max = data.Max();
		using (var gfx = new SKCanvas(img))
		{
			for (var photoPath2 = 0; photoPath2 < data.Length; photoPath2++)
			{
				var x = 0f;
				var y = data[photoPath2] / max * imgWid;
				var y1 = photoPath2 * num;
				using var cpWritePoj = new SKPaint();
				cpWritePoj.Style = SKPaintStyle.Fill;
				cpWritePoj.Color = color;
				// SKCanvas.DrawRect takes x, y, width and height here, so y1 is the band's top and
				// y is the bar's length.
				gfx.DrawRect(x, y1, y, num, cpWritePoj);
			}
		}
		// The flip puts data[0] in the bottom band instead of the top.
		BitmapHelpers.FlipVertical(img);
		return img;
	}

	/// <summary>
	/// Columns run from lightness 100 at x 0 down toward 0. Rows step the hue value by 100 / size
	/// per row, at full saturation. Each pixel is set individually, so cost grows with size
	/// squared.
	/// </summary>
	public static SKBitmap CreateHslGradientBitmap(int size)
	{
		var step = 1d / size;
		var saturation = 1d;
		var bitmap = CreateBitmap(size, size);
		for (var x = 0; x < size; x++)
		{
			var lightness = 1d - x * step;
			for (var y = 0; y < size; y++)
			{
				var color = SKColor.FromHsl((float)(y * step) * 100f, (float)saturation * 100f, (float)lightness * 100f, 255);
				bitmap.SetPixel(x, y, color);
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Reflects over SKColors' public fields and draws each one, except Empty, as a swatch size/10
	/// wide and size/14 high. A row wraps once x passes size minus half a swatch, so ten swatches
	/// fit per row; with size 200 the swatches are 20x14 and each row wraps after its tenth swatch.
	/// </summary>
	public static SKBitmap CreateColorSwatchSheet(int size)
	{
		var bitmap = CreateBitmap(size, size);
		var fields = typeof(SKColors).GetFields();
		var x = 0f;
		var y = 0f;
		var swatchWidth = size / 10f;
		var swatchHeight = size / 14f;
		using (var gfx = new SKCanvas(bitmap))
		{
			using (var p = new SKPaint())
			{
				foreach (var field in fields)
				{
					p.Color = (SKColor)field.GetValue(null);
					p.Style = SKPaintStyle.Fill;
					if (p.Color == SKColors.Empty)
					{
						continue;
					}
					gfx.DrawRect(x, y, swatchWidth, swatchHeight, p);
					x += swatchWidth;
					if (x >= size - swatchWidth / 2f)
					{
						x = 0f;
						y += swatchHeight;
					}
				}
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Fills a square inset by 1 or a centered circle, then strokes the same shape in black at
	/// width 1. The circle's radius comes from the width alone.
	/// </summary>
	public static SKBitmap CreateShapeIcon(SKColor color, int width, int height, bool square)
	{
		var bitmap = new SKBitmap(width, height, false);
		using (var gfx = new SKCanvas(bitmap))
		{
			var inset = 1f;
			using (var p = new SKPaint())
			{
				p.Color = color;
				p.Style = SKPaintStyle.Fill;
				p.IsAntialias = true;
				float centerX = width / 2;
				float centerY = height / 2;
				var radius = centerX - inset;
				if (square)
				{
					gfx.DrawRect(inset, inset, width - 2f * inset, height - 2f * inset, p);
				}
				else
				{
					gfx.DrawCircle(centerX, centerY, radius, p);
				}

				p.Style = SKPaintStyle.Stroke;
				p.StrokeWidth = 1f;
				p.Color = SKColors.Black;
				if (square)
				{
					gfx.DrawRect(inset, inset, width - 2f * inset, height - 2f * inset, p);
				}
				else
				{
					gfx.DrawCircle(centerX, centerY, radius, p);
				}
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Draws the theme logo, resized to 128x128, in the bottom-right corner with a 5-pixel margin.
	/// Its side is an eighth of the target width, capped at 128. The target bitmap is modified in
	/// place.
	/// </summary>
	public static void DrawCornerBadge(SKBitmap a)
	{
		using (var gfx = new SKCanvas(a))
		using (var logo = ResizeBitmap(ThemeConfig.GetLogoBitmap(), 128, 128))
		{
			var size = a.Width / 8;
			if (logo.Width < size)
			{
				size = logo.Width;
			}
			var rect = new SKRect(a.Width - 5 - size, a.Height - 5 - size, a.Width - 5, a.Height - 5);
			using (var p = new SKPaint())
			{
				p.IsAntialias = true;
				p.FilterQuality = SKFilterQuality.High;
				gfx.DrawBitmap(logo, rect, p);
			}
		}
	}

	/// <summary>
	/// Paints 50 white discs at random centers on black, each with radius
	/// ArrayUtil2.RandomInt(width/30, width/17). With white true the result goes through
	/// GetPixelBytes as one byte per pixel; otherwise the bitmap's raw bytes are returned.
	/// </summary>
	static public byte[] CreateBubbleImageBytes(int width, int height, bool antialias, bool white)
	{
		var bitmap = CreateBitmap(width, height);

		using (var gfx = new SKCanvas(bitmap))
		{
			gfx.Clear(SKColors.Black);

			for (var i = 0; i < 50; i++)
			{
				var radius = ArrayUtil2.RandomInt(width / 30, width / 17);
				var x = ArrayUtil2.RandomInt(0, width);
				var y = ArrayUtil2.RandomInt(0, height);

				var color = SKColors.White;

				using var p = new SKPaint();
				p.IsAntialias = antialias;
				p.Style = SKPaintStyle.Fill;
				p.Color = color;
				gfx.DrawCircle(x, y, radius, p);
			}
		}

		return GetPixelBytes(bitmap, white);
	}

	/// <summary>
	/// Works like CreateBubbleImageBytes, except that each disc takes a random light color and the
	/// bitmap itself is returned.
	/// </summary>
	static public SKBitmap CreateBubbleBitmap(int width, int height)
	{
		var bitmap = new SKBitmap(width, height, false);
		using (var gfx = new SKCanvas(bitmap))
		{
			gfx.Clear(SKColors.Black);
			for (var i = 0; i < 50; i++)
			{
				var radius = ArrayUtil2.RandomInt(width / 30, width / 17);
				var x = ArrayUtil2.RandomInt(0, width);
				var y = ArrayUtil2.RandomInt(0, height);

				var color = RandomLightColor();

				using var p = new SKPaint();
				p.Style = SKPaintStyle.Fill;
				p.Color = color;
				p.IsAntialias = true;
				gfx.DrawCircle(x, y, radius, p);
			}
		}

		return bitmap;
	}

	/// <summary>
	/// Turns a half-profile into a filled shape along p1→p2. The profile points are followed by
	/// their mirror image (y negated) in reverse order, which closes an outline symmetric about the
	/// x axis. X is multiplied by the segment length while y stays absolute. The outline is then
	/// rotated to the segment's angle, moved to p1, truncated to whole pixels and filled with the
	/// arrow color.
	/// </summary>
	public static void DrawRotatedPolyline(SKCanvas a, SKPoint p1, SKPoint p2, List<Vector2> profile)
	{
		var angle = (float)Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
		var rotation = RotationMatrix.FromAxisAngle(Vector3.UnitZ, angle);
		var start = new Vector2(p1.X, p1.Y);
		var end = new Vector2(p2.X, p2.Y);

		var outline = new List<Vector2>();
		foreach (var v in profile)
		{
			outline.Add(v);
		}
		foreach (var v in Enumerable.Reverse(profile))
		{
			outline.Add(new Vector2(v.X, -v.Y));
		}

		var scale = (end - start).Length();
		for (var i = 0; i < outline.Count; i++)
		{
			outline[i] = new Vector2(outline[i].X * scale, outline[i].Y);
		}
		for (var i = 0; i < outline.Count; i++)
		{
			outline[i] = Vector2.Transform(outline[i], rotation);
		}
		for (var i = 0; i < outline.Count; i++)
		{
			outline[i] = new Vector2(outline[i].X + start.X, outline[i].Y + start.Y);
		}

		var points = new SKPoint[outline.Count];
		for (var i = 0; i < outline.Count; i++)
		{
			points[i] = new SKPoint((float)(int)outline[i].X, (float)(int)outline[i].Y);
		}
		FillPolygonGradient(a, points, false, false, true);
	}

	/// <summary>
	/// Measures the text at size 20 and makes the bitmap 40 wider than the text. It then draws a
	/// LightGray pill outlined in black, with corner radius half the height, and centers the text
	/// inside.
	/// </summary>
	static public SKBitmap CreateLabelBitmap(int height, string text)
	{
		using (var textPaint = new SKPaint(ThemeConfig.ResolveFont(text)))
		{
			textPaint.TextAlign = SKTextAlign.Center;
			textPaint.TextSize = 20f;
			var bounds = new SKRect();
			textPaint.MeasureText(text, ref bounds);

			var bitmap = CreateBitmap((int)bounds.Width + 40, height);
			using (var gfx = new SKCanvas(bitmap))
			{
				using (var p = new SKPaint())
				{
					p.IsAntialias = true;
					p.Style = SKPaintStyle.Fill;
					p.Color = SKColors.LightGray;
					float radius = bitmap.Height / 2;
					gfx.DrawRoundRect(1, 1, bitmap.Width - 2, bitmap.Height - 2, radius, radius, p);

					p.Style = SKPaintStyle.Stroke;
					p.Color = SKColors.Black;
					gfx.DrawRoundRect(1, 1, bitmap.Width - 2, bitmap.Height - 2, radius, radius, p);
				}

				gfx.DrawText(text, bitmap.Width / 2, bitmap.Height / 2 - bounds.MidY, textPaint);
			}
			return bitmap;
		}
	}

	/// <summary>
	/// clipping is the side of the square bitmap. A sweep-gradient disc of radius 0.55 * clipping
	/// covers it, and a black square is inset by clipping / 7. The uppercased text is fitted inside
	/// the square with 4 to spare; for clipping 70 the square runs from 10 to 60.
	/// </summary>
	static public SKBitmap CreateBadgeBitmap(SKColor Color1, SKColor Color2, SKColor Color3, string text, int clipping)
	{
		SKBitmap bitmap;

		bitmap = CreateBitmap(clipping, clipping);
		using (var gfx = new SKCanvas(bitmap))
		{
			using (var p = new SKPaint())
			{
				p.IsAntialias = true;
				p.Shader = SKShader.CreateSweepGradient(
					new SKPoint(clipping / 2, clipping / 2),
					new SKColor[] { Color1, Color2, Color3 },
					null
				);
				gfx.DrawCircle(clipping / 2, clipping / 2, clipping / 2 * 1.1f, p);
			}

			using (var p = new SKPaint())
			{
				p.IsAntialias = true;
				p.Color = SKColors.Black;

				int padding = clipping / 7;
				var rect = new SKRect(padding, padding, (clipping - padding), (clipping - padding));
				gfx.DrawRect(rect, p);

				BitmapHelpers.DrawFittedText(gfx, text.ToUpper(), ThemeConfig.ResolveFont(text.ToUpper()), SKColors.White, rect, 4, true);
			}
		}

		return bitmap;
	}

	/// <summary>
	/// A diagonal gradient from Color01 to Color02 fills the bitmap. A 50-high bar in Color01,
	/// inset 20 from each side and centered vertically, then holds the fitted white text.
	/// </summary>
	static public SKBitmap CreateGradientLabelBitmap(SKColor Color01, SKColor Color02, SKColor Color03, string text, int width, int height)
	{
		SKBitmap bitmap;

		bitmap = CreateBitmap(width, height);
		using (var gfx = new SKCanvas(bitmap))
		{
			using (var p = new SKPaint())
			{
				p.IsAntialias = true;
				p.Shader = SKShader.CreateLinearGradient(new SKPoint(0, 0), new SKPoint(width, height), new SKColor[] { Color01, Color02 }, SKShaderTileMode.Repeat);
				gfx.DrawRect(0, 0, width, height, p);
			}

			using (var p = new SKPaint())
			{
				p.IsAntialias = true;
				p.Color = Color01;

				var barWidth = 20;
				var barHeight = 50;

				var rect = new SKRect(barWidth, (height / 2) - (barHeight / 2), width - barWidth, (height / 2) + (barHeight / 2));
				gfx.DrawRect(rect, p);

				BitmapHelpers.DrawFittedText(gfx, text, ThemeConfig.ResolveFont(text), SKColors.White, rect, 4, true);
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Adds a stored family name when the system list lacks it, so that name is always in the
	/// result, then sorts with the default string comparer.
	/// </summary>
	static public List<string> GetFontFamilyNames()
	{
		var managerFont = SKFontManager.Default.FontFamilies.ToList();
		if (managerFont.IndexOf(ResourceStrings.GetString(1582505178)) == -1)
		{
			managerFont.Add(ResourceStrings.GetString(1582505178));
		}
		var res = managerFont.OrderBy(font => font).ToList();

		return res;
	}

	/// <summary>
	/// Draws one repeating hexagon tile into a Gray8 bitmap, one byte per pixel, with white lines
	/// and antialiasing off. The tile is 2 * cellSize wide and cellSize * sqrt(3) high, truncated.
	/// The unit xy1 = cellSize / (2 sqrt 3) splits that height into six steps, and edges join
	/// quarter-width columns at those steps. For size 10 and lineWidth 2, cellSize 12 gives a 24x20
	/// tile.
	/// </summary>
	static public byte[] CreateHexagonGridBytes(int size, int lineWidth)
	{
		var cellSize = size + lineWidth;
		var matrixWidth = 2 * cellSize;
		var matrixHeight = (int)(3 * cellSize / Math.Sqrt(3));
		using (var originalBitmap = new SKBitmap(matrixWidth, matrixHeight, SKColorType.Gray8, SKAlphaType.Unpremul))
		{
			using (var canvas = new SKCanvas(originalBitmap))
			{
				float x0, x1, x2, x3, x4, xy1, y0, y1, y2, y4, y5, y6;
				x0 = 0;
				x1 = 0.25f * matrixWidth;
				x2 = 0.5f * matrixWidth;
				x3 = 0.75f * matrixWidth;
				x4 = matrixWidth;
				xy1 = cellSize / (2f * (float)Math.Sqrt(3));

				y0 = 0;
				y1 = xy1;
				y2 = 2 * xy1;
				y4 = 4 * xy1;
				y5 = 5 * xy1;
				y6 = 6 * xy1;

				//画笔
				using (var paint = new SKPaint())
				{
					paint.Style = SKPaintStyle.Stroke;
					paint.Color = SKColors.White; // 颜色
					paint.StrokeWidth = lineWidth; //线条粗细
					paint.IsAntialias = false;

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
			// Bytes is read while the bitmap is still alive, before the using block disposes it.
			return originalBitmap.Bytes;
		}
	}

	/// <summary>
	/// The tile here is only cellSize wide, half the width of CreateHexagonGridBytes' tile. It is
	/// cleared to the background gray first and its lines are drawn in the foreground gray. The
	/// tile size is returned through width and height so callers can interpret the Gray8 bytes.
	/// </summary>
	static public byte[] CreateHexagonGridBytesSized(int size, int lineWidth, out int width, out int height, byte background, byte foreground)
	{
		var cellSize = size + lineWidth;
		width = cellSize;
		height = (int)(3 * cellSize / Math.Sqrt(3));
		using (var originalBitmap = new SKBitmap(width, height, SKColorType.Gray8, SKAlphaType.Unpremul))
		{
			using (var canvas = new SKCanvas(originalBitmap))
			{
				canvas.Clear(new SKColor(background, background, background));

				float x0, x1, x2, xy1, y0, y1, y2, y4, y5, y6;
				x0 = 0;
				x1 = 0.5f * width;
				x2 = width;
				xy1 = cellSize / (2f * (float)Math.Sqrt(3));

				y0 = 0;
				y1 = xy1;
				y2 = 2 * xy1;
				y4 = 4 * xy1;
				y5 = 5 * xy1;
				y6 = 6 * xy1;

				using (var paint = new SKPaint())
				{
					paint.Style = SKPaintStyle.Stroke;
					paint.Color = new SKColor(foreground, foreground, foreground);
					paint.StrokeWidth = lineWidth;
					paint.IsAntialias = false;

					canvas.DrawLine(x0, y0, x0, y1, paint);
					canvas.DrawLine(x2, y0, x2, y1, paint);
					canvas.DrawLine(x0, y5, x0, y6, paint);
					canvas.DrawLine(x2, y5, x2, y6, paint);
					canvas.DrawLine(x1, y2, x1, y4, paint);
					canvas.DrawLine(x0, y1, x1, y2, paint);
					canvas.DrawLine(x1, y2, x2, y1, paint);
					canvas.DrawLine(x0, y5, x1, y4, paint);
					canvas.DrawLine(x1, y4, x2, y5, paint);
				}
			}
			return originalBitmap.Bytes;
		}
	}

	/// <summary>
	/// Blurs with a 3x3 kernel whose weights 1-2-1 by 1-2-1 sum to 16, over one byte per pixel in
	/// row-major order. The outermost rows and columns are skipped and stay 0 in the result. A
	/// uniform area of 100 gives 1600 / 16 = 100, so flat regions keep their value.
	/// </summary>
	public static byte[] ApplyGaussianBlur(byte[] source, int width, int height)
	{
		var result = new byte[source.Length];
		for (var x = 1; x < width - 1; x++)
		{
			for (var y = 1; y < height - 1; y++)
			{
				var sum = 0;
				sum += source[(y - 1) * width + (x - 1)];
				sum += source[(y - 1) * width + x] * 2;
				sum += source[(y - 1) * width + (x + 1)];
				sum += source[y * width + (x - 1)] * 2;
				sum += source[y * width + x] * 4;
				sum += source[y * width + (x + 1)] * 2;
				sum += source[(y + 1) * width + (x - 1)];
				sum += source[(y + 1) * width + x] * 2;
				sum += source[(y + 1) * width + (x + 1)];
				result[y * width + x] = (byte)(sum / 16f);
			}
		}
		return result;
	}
}
