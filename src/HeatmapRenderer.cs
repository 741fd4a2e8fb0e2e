/*
 * Renders a grid of grayscale samples into a SkiaSharp bitmap. The constructor stores the bitmap
 * size and grid dimensions, derives margins and offsets from the w and h scale values, and parses
 * the separated number string into the samples array. RenderBitmap treats each sample as a cell
 * corner and draws every cell as a gradient around its averaged center. It then stretches the
 * outer cells to the bitmap edges with strips and corner squares, flips the result and logs the
 * elapsed time. CreateKey and ComposeKey are separate static helpers that build a key string
 * starting with the data folder.
 */
using SkiaSharp;
using System;
using System.Diagnostics;

  internal sealed class HeatmapRenderer
  {
    private int sampleCount;
    private float[] samples;
    private int minValue;
    private int maxValue;
    private int width;
    private int height;
    private int columns;
    private int rows;
    private int marginX;
    private int marginY;
    private int offsetX;
    private int offsetY;
    private Stopwatch stopwatch = new Stopwatch();

    /// <summary>
    /// Parameters are used as they stand: row becomes the height, col the width, row_unit the
    /// column count and col_unit the row count, so samples hold columns * rows values.
    /// </summary>
    public HeatmapRenderer(int col, int row, int row_unit, int col_unit, float w, float h, string datas)
    {
      this.SetMaxValue(byte.MaxValue);
      this.SetMinValue(0);
      this.SetHeight(row);
      this.SetWidth(col);
      this.SetColumns(row_unit);
      this.SetRows(col_unit);
      this.SetSampleCount(this.GetColumns() * this.GetRows());
      this.SetSamples(new float[this.GetSampleCount()]);
      // Margins scale the pixel size by 8/w and 2.5/h, and offsets are about half of them. For
      // example, width 800 with w 80 gives marginX (int)(8/80*800) = 80 and offsetX 40.
      this.marginX = (int) (8f / w * this.GetWidth());
      this.marginY = (int) (2.5f / h * this.GetHeight());
      this.offsetX = (int) (4f / w * this.GetWidth());
      this.offsetY = (int) (1.25f / h * this.GetHeight());
      string[] strArray = datas.Split(new string[1]
      {
        EncodedStringTable.LookupString(-2032512806)
      }, StringSplitOptions.RemoveEmptyEntries);
      // Entries fill samples in order from index 0, row by row. If there are fewer entries than
      // samples, the rest keep the array default of 0. float.Parse throws on any entry that is not
      // a number.
      int index = 0;
      foreach (string s in strArray)
      {
        this.GetSamples()[index] = float.Parse(s);
        ++index;
      }
    }

    public int GetSampleCount() => this.sampleCount;

    public void SetSampleCount(int a) => this.sampleCount = a;

    public float[] GetSamples() => this.samples;

    public void SetSamples(float[] a) => this.samples = a;

    public int GetMinValue() => this.minValue;

    public void SetMinValue(int a) => this.minValue = a;

    public int GetMaxValue() => this.maxValue;

    public void SetMaxValue(int a) => this.maxValue = a;

    public int GetWidth() => this.width;

    public void SetWidth(int a) => this.width = a;

    public int GetHeight() => this.height;

    public void SetHeight(int a) => this.height = a;

    public int GetColumns() => this.columns;

    public void SetColumns(int a) => this.columns = a;

    public int GetRows() => this.rows;

    public void SetRows(int a) => this.rows = a;

    public SKBitmap RenderBitmap()
    {
      // Cell size spreads the width left after the margin across the gaps between samples,
      // truncated: width 800, marginX 80 and 11 columns give (int)(720/10) = 72 pixels.
      int cellWidth = (int) ((float) (this.GetWidth() - this.marginX) / (float) (this.GetColumns() - 1));
      int cellHeight = (int) ((float) (this.GetHeight() - this.marginY) / (float) (this.GetRows() - 1));
      SKBitmap skBitmap = new SKBitmap(this.GetWidth(), this.GetHeight(), SKColorType.Bgra8888, SKAlphaType.Unpremul);
      using (SKCanvas skCanvas = new SKCanvas(skBitmap))
      {
        skCanvas.Clear(SKColors.Black);
        // Start resumes rather than resets the stopwatch, so the logged time adds up across
        // repeated calls on the same instance.
        this.stopwatch.Start();
        // Samples sit on cell corners, so columns by rows samples give (columns-1) by (rows-1)
        // cells.
        for (int row = 0; row < this.GetRows() - 1; ++row)
        {
          for (int column = 0; column < this.GetColumns() - 1; ++column)
          {
            // Any exception while drawing one cell is swallowed, and the loop moves on to the next
            // cell.
            try
            {
              int top = row * cellHeight + this.offsetY;
              int left = column * cellWidth + this.offsetX;
              int right = left + cellWidth;
              int bottom = top + cellHeight;
              // Corner indices address row-major samples: with 11 columns, row 2 column 3 reads 25
              // and 26 on top and 36 and 37 below.
              int index1 = column + row * this.GetColumns();
              int index2 = index1 + 1;
              int index3 = index1 + this.GetColumns();
              int index4 = index3 + 1;
              float topLeft = this.GetSamples()[index1];
              float topRight = this.GetSamples()[index2];
              float bottomRight = this.GetSamples()[index4];
              float bottomLeft = this.GetSamples()[index3];
              // The center gray is the corner mean capped at 255; corners 100, 200, 250 and 50
              // give 150.
              int average = (int) Math.Min((topLeft + topRight + bottomRight + bottomLeft) / 4f, (float) byte.MaxValue);
              SKPointI skPointI1 = new SKPointI(left, top);
              SKPointI skPointI2 = new SKPointI(right, top);
              SKPointI skPointI3 = new SKPointI(right, bottom);
              SKPointI skPointI4 = new SKPointI(left, bottom);
              byte num10 = (byte) topLeft;
              byte num11 = (byte) topRight;
              byte num12 = (byte) bottomRight;
              byte num13 = (byte) bottomLeft;
              byte center = (byte) average;
              this.DrawGradientQuad(skCanvas, new SKColor(center, center, center), new SKColor[]
              {
                new SKColor(num10, num10, num10),
                new SKColor(num11, num11, num11),
                new SKColor(num12, num12, num12),
                new SKColor(num13, num13, num13)
              }, new SKPoint[]
              {
                (SKPoint) skPointI1,
                (SKPoint) skPointI2,
                (SKPoint) skPointI3,
                (SKPoint) skPointI4
              });
              // First-row cells also fill the band from y 0 to offsetY above them, blending only
              // their two top corners.
              if (row == 0)
              {
                int num15 = ((int) num10 + (int) num11) / 2;
                this.DrawGradientQuad(skCanvas, num15, new SKColor[]
                {
                  new SKColor(num10, num10, num10),
                  new SKColor(num11, num11, num11),
                  new SKColor(num11, num11, num11),
                  new SKColor(num10, num10, num10)
                }, new SKPointI(skPointI1.X, 0), new SKSizeI(cellWidth, this.offsetY));
              }
              // Last-row cells extend below their bottom edge by offsetY plus 20 pixels, blending
              // their bottom corners; pixels past the canvas are not drawn.
              if (row == this.GetRows() - 2)
              {
                int num16 = ((int) num12 + (int) num13) / 2;
                this.DrawGradientQuad(skCanvas, num16, new SKColor[]
                {
                  new SKColor(num13, num13, num13),
                  new SKColor(num12, num12, num12),
                  new SKColor(num12, num12, num12),
                  new SKColor(num13, num13, num13)
                }, skPointI4, new SKSizeI(cellWidth, this.offsetY + 20));
              }
              // First-column cells fill the left band of width offsetX, blending top-left down to
              // bottom-left.
              if (column == 0)
              {
                int num17 = ((int) num10 + (int) num13) / 2;
                this.DrawGradientQuad(skCanvas, num17, new SKColor[]
                {
                  new SKColor(num10, num10, num10),
                  new SKColor(num10, num10, num10),
                  new SKColor(num13, num13, num13),
                  new SKColor(num13, num13, num13)
                }, new SKPointI(0, skPointI1.Y), new SKSizeI(this.offsetX, cellHeight));
              }
              // Last-column cells extend right from their right edge by offsetX plus 20 pixels,
              // blending their right corners.
              if (column == this.GetColumns() - 2)
              {
                int num18 = ((int) num11 + (int) num12) / 2;
                this.DrawGradientQuad(skCanvas, num18, new SKColor[]
                {
                  new SKColor(num11, num11, num11),
                  new SKColor(num11, num11, num11),
                  new SKColor(num12, num12, num12),
                  new SKColor(num12, num12, num12)
                }, skPointI2, new SKSizeI(this.offsetX + 20, cellHeight));
              }
              // The four outer corner areas the strips leave empty get a solid square in the
              // nearest corner sample, sized to match the neighbouring strips.
              if (column == 0 && row == 0)
                this.DrawSolidRect(skCanvas, 0, 0, this.offsetX, this.offsetY, num10);
              if (column == this.GetColumns() - 2 && row == 0)
                this.DrawSolidRect(skCanvas, skPointI2.X, 0, this.offsetX + 20, this.offsetY, num11);
              if (column == this.GetColumns() - 2 && row == this.GetRows() - 2)
                this.DrawSolidRect(skCanvas, skPointI3.X, skPointI3.Y, this.offsetX + 20, this.offsetY + 20, num12);
              if (column == 0 && row == this.GetRows() - 2)
                this.DrawSolidRect(skCanvas, 0, skPointI4.Y, this.offsetX, this.offsetY + 20, num13);
            }
            catch (Exception)
            {
            }
          }
        }
        // Coordinates above put sample row 0 at the top. The finished bitmap goes through
        // DrawingHelpers.FlipVertical before timing stops, so the logged time includes it.
        DrawingHelpers.FlipVertical(skBitmap);
        this.stopwatch.Stop();
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032483107) + this.stopwatch.ElapsedMilliseconds.ToString() + EncodedStringTable.LookupString(-2032502315));
      }
      return skBitmap;
    }

    private void DrawSolidRect(SKCanvas a, int d, int o, int t, int @as, byte by)
    {
      SKPaint skPaint = new SKPaint();
      try
      {
        skPaint.Style = SKPaintStyle.Fill;
        skPaint.Color = new SKColor(by, by, by);
        // SKCanvas.DrawRect with four floats takes x, y, width and height, so t and as are sizes,
        // not right and bottom coordinates.
        a.DrawRect((float) d, (float) o, (float) t, (float) @as, skPaint);
      }
      finally
      {
        skPaint.Dispose();
      }
    }

    /// <summary>
    /// Builds an axis-aligned rectangle from origin t and size as, with corners in the same order
    /// as the colors in o. The gray level d is cast to byte for the center.
    /// </summary>
    private void DrawGradientQuad(
      SKCanvas a,
      int d,
      SKColor[] o,
      SKPointI t,
      SKSizeI @as)
    {
      SKPoint[] points = new SKPoint[4]
      {
        (SKPoint) new SKPointI(t.X, t.Y),
        (SKPoint) new SKPointI(t.X + @as.Width, t.Y),
        (SKPoint) new SKPointI(t.X + @as.Width, t.Y + @as.Height),
        (SKPoint) new SKPointI(t.X, t.Y + @as.Height)
      };
      this.DrawGradientQuad(a, new SKColor((byte) d, (byte) d, (byte) d), o, points);
    }

    /// <summary>
    /// Draws a quad as four triangles fanning from its centroid, so each edge blends its two corner
    /// colors toward d. It expects exactly four points and colors: the centroid divides the sum by
    /// 4, and the loop reads four of each.
    /// </summary>
    private void DrawGradientQuad(
      SKCanvas a,
      SKColor d,
      SKColor[] o,
      SKPoint[] t)
    {
      SKPaint skPaint = new SKPaint();
      try
      {
        float num1 = 0.0f;
        float num2 = 0.0f;
        for (int index = 0; index < t.Length; ++index)
        {
          num1 += t[index].X;
          num2 += t[index].Y;
        }
        SKPoint center = new SKPoint(num1 * 0.25f, num2 * 0.25f);
        for (int index1 = 0; index1 < 4; ++index1)
        {
          // Wrapping from 3 to 0 closes the fan with the edge from the last point back to the
          // first.
          int index2 = index1 == 3 ? 0 : index1 + 1;
          a.DrawVertices(SKVertexMode.Triangles, new SKPoint[3]
          {
            t[index1],
            t[index2],
            center
          }, new SKColor[3]
          {
            o[index1],
            o[index2],
            d
          }, skPaint);
        }
      }
      finally
      {
        skPaint.Dispose();
      }
    }

    /// <summary>
    /// Concatenates the data folder, the Guid in its default hyphenated form, a looked-up string
    /// and a, with nothing inserted between the folder and the Guid.
    /// </summary>
    public static string CreateKey(string a, Guid d)
    {
      string dataFolder = AppStartup.GetDataFolder();
      string str1 = d.ToString();
      string str2 = EncodedStringTable.LookupString(-2032483549);
      string str3 = a;
      return dataFolder + str1 + str2 + str3;
    }

    /// <summary>Same as CreateKey (the name some callers use).</summary>
    public static string ComposeKey(string a, Guid d)
    {
      return CreateKey(a, d);
    }
  }
