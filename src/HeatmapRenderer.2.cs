/*
 * Renders a grid of sampled values as a smoothly shaded greyscale bitmap. The constructor parses
 * one value per CRLF-separated line into a row-major array of columns × rows grid points, and
 * turns fixed margins into pixel insets and borders. RenderHeatmap walks each cell between four
 * neighbouring grid points and fills it with a colour gradient through FillWithVariableColor. It
 * extends the outer cells to the image edges with gradient strips and solid corner squares, then
 * flips the bitmap and logs the elapsed time. ComposeKey is a separate static helper that builds a
 * path string.
 */
using FCore;
using SkiaSharp;
using System;
using System.Diagnostics;
using System.Linq;

internal sealed class HeatmapRenderer
{
    /// <summary>
    /// Number of grid points (columns × rows); it is set once by the constructor and sizes values.
    /// </summary>
    private int count;
    /// <summary>
    /// Row-major grid values: the point in column c and row r is at index c + r × GetColumns().
    /// </summary>
    private float[] values;
    private int minBrightness;
    private int maxBrightness;
    private int width;
    private int height;
    private int divx;
    private int divy;
    /// <summary>
    /// Pixels taken off the width and height before dividing by the number of gaps; with width 1000
    /// and distX 100, rulerInsetx is 80.
    /// </summary>
    private int rulerInsetx;
    private int rulerInsety;
    /// <summary>
    /// Offset of the grid from the left and top edges, half of the insets (borderx 40 in the
    /// example above); the outer strips fill this gap.
    /// </summary>
    private int borderx;
    private int bordery;

    /// <summary>
    /// This is a field that is started and stopped but never reset, so the logged time adds up over
    /// repeated RenderHeatmap calls.
    /// </summary>
    Stopwatch sw = new Stopwatch();

    public HeatmapRenderer(int tabletwidth, int tabletheight, int divx, int divy, float distX, float distY, string checkerData)
    {
        this.maxBrightness = 255;
        this.minBrightness = 0;
        this.divx = divx;
        this.width = tabletwidth;
        this.divy = divy;
        this.height = tabletheight;
        this.count = this.GetColumns() * this.GetRows();
        this.values = new float[this.GetTotalCells()];
        // The margins 8 and 2.5 are scaled to pixels by the ratio of image size to distX and
        // distY.
        rulerInsetx = (int)(8f / distX * this.GetWidth());
        rulerInsety = (int)(2.5f / distY * this.GetHeight());
        borderx = (int)(4f / distX * this.GetWidth());
        bordery = (int)(1.25f / distY * this.GetHeight());
        // Each non-empty line holds one value parsed by float.Parse in the current culture. A line
        // that does not parse throws, more lines than grid points throw on the index, and fewer
        // lines leave the rest at 0.
        String[] chunks = checkerData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        int j = 0;
        foreach (string s in chunks)
        {
            this.GetValues()[j] = float.Parse(s);
            j++;
        }
    }

    public int GetTotalCells()
    {
        return count;
    }

    public void SetTotalCells(int count)
    {
        this.count = count;
    }

    public float[] GetValues()
    {
        return values;
    }

    public void SetValues(float[] values)
    {
        this.values = values;
    }

    public int GetMinBrightness()
    {
        return minBrightness;
    }

    public void SetMinBrightness(int minBrightness)
    {
        this.minBrightness = minBrightness;
    }

    public int GetMaxBrightness()
    {
        return maxBrightness;
    }

    public void SetMaxBrightness(int maxBrightness)
    {
        this.maxBrightness = maxBrightness;
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int width)
    {
        this.width = width;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int height)
    {
        this.height = height;
    }

    public int GetColumns()
    {
        return divx;
    }

    /// <summary>
    /// Changes only the column count; count and the length of values stay as the constructor built
    /// them, and SetRows behaves the same way.
    /// </summary>
    public void SetColumns(int divx)
    {
        this.divx = divx;
    }

    public int GetRows()
    {
        return divy;
    }

    public void SetRows(int divy)
    {
        this.divy = divy;
    }
    public SKBitmap RenderHeatmap()
    {
        SKBitmap image = new SKBitmap(GetWidth(), GetHeight(), SKColorType.Bgra8888, SKAlphaType.Unpremul);
        // Pixel spacing between grid points is the usable width spread over columns − 1 gaps,
        // truncated to int; for example, width 1000, rulerInsetx 80 and 11 columns give 92.
        int divX = (int)((float)(GetWidth() - rulerInsetx) / (float)(GetColumns() - 1));
        int divY = (int)((float)(GetHeight() - rulerInsety) / (float)(GetRows() - 1));
        using (SKCanvas canvas = new SKCanvas(image))
        {
            canvas.Clear(SKColors.Black);
            sw.Start();
            // Cells lie between neighbouring grid points, so there are rows − 1 by columns − 1 of
            // them, and each cell reads the points after it in both directions.
            for (int j = 0; j < GetRows() - 1; j++)
            {
                for (int i = 0; i < GetColumns() - 1; i++)
                {
                    // An exception inside a cell drops only the rest of that cell and its strips;
                    // the loop goes on with the next cell.
                    try
                    {
                        int y0 = j * divY + bordery;
                        int x0 = i * divX + borderx;
                        int x1 = x0 + divX;
                        int y1 = y0 + divY;
                        // +1 is the next column and +GetColumns() is the next row, whatever the
                        // names say; so value10 belongs at the right corners and value01 at the
                        // lower ones.
                        int currentPosition = i + j * GetColumns();
                        int botPosition = currentPosition + 1;
                        int rightPosition = currentPosition + GetColumns();
                        int botright = rightPosition + 1;

                        float value00 = GetValues()[currentPosition];
                        float value10 = GetValues()[botPosition];
                        float value01 = GetValues()[rightPosition];
                        float value11 = GetValues()[botright];

                        // The average of the four corners, capped at 255, becomes the colour at
                        // the cell centre.
                        int mid = (int)Math.Min((value00 + value10 + value01 + value11) / 4.0f, 255.0f);

                        SKPointI topLeft = new SKPointI(x0, y0);
                        SKPointI topRight = new SKPointI(x1, y0);
                        SKPointI botRight = new SKPointI(x1, y1);
                        SKPointI botLeft = new SKPointI(x0, y1);

                        byte v00 = (byte)value00;
                        byte v10 = (byte)value10;
                        byte v11 = (byte)value11;
                        byte v01 = (byte)value01;
                        byte midv = (byte)mid;

                        // Colour order matches the point order below: top-left, top-right,
                        // bottom-right, bottom-left.
                        SKColor[] colors = new SKColor[] {
                    new SKColor(v00, v00, v00),
                    new SKColor(v10, v10, v10),
                    new SKColor(v11, v11, v11),
                    new SKColor(v01, v01, v01)
                };

                        SKPoint[] points = new SKPoint[] {
                    topLeft,
                    topRight,
                    botRight,
                    botLeft
                };

                        FillWithVariableColor(canvas, new SKColor(midv, midv, midv), colors, points);

                        // The first row of cells also shades the band from y 0 down to bordery. It
                        // repeats the top edge's two values so the strip varies only horizontally.
                        if (j == 0)
                        {
                            int mid2 = (v00 + v10) / 2;
                            SKColor[] topColorStrip = new SKColor[] {
                        new SKColor(v00, v00, v00),
                        new SKColor(v10, v10, v10),
                        new SKColor(v10, v10, v10),
                        new SKColor(v00, v00, v00)
                    };
                            FillWithVariableColor(canvas, mid2, topColorStrip, new SKPointI(topLeft.X, 0), new SKSizeI(divX, bordery));
                        }

                        // The last row shades the band below its cells with height bordery + 20,
                        // which reaches 20 px past the border margin.
                        if (j == GetRows() - 2)
                        {
                            int mid2 = (v11 + v01) / 2;
                            SKColor[] botColorStrip = new SKColor[] {
                            new SKColor(v01, v01, v01),
                            new SKColor(v11, v11, v11),
                            new SKColor(v11, v11, v11),
                            new SKColor(v01, v01, v01)
                        };
                            FillWithVariableColor(canvas, mid2, botColorStrip, botLeft, new SKSizeI(divX, bordery + 20));
                        }

                        // The first column shades the band from x 0 to borderx, varying only
                        // vertically between its two left values.
                        if (i == 0)
                        {
                            int mid2 = (v00 + v01) / 2;
                            SKColor[] leftColorStrip = new SKColor[] {
                            new SKColor(v00, v00, v00),
                            new SKColor(v00, v00, v00),
                            new SKColor(v01, v01, v01),
                            new SKColor(v01, v01, v01)
                        };
                            FillWithVariableColor(canvas, mid2, leftColorStrip, new SKPointI(0, topLeft.Y), new SKSizeI(borderx, divY));
                        }

                        // The last column shades to the right of its cells with width borderx +
                        // 20, using its right edge values.
                        if (i == GetColumns() - 2)
                        {
                            int mid2 = (v10 + v11) / 2;
                            SKColor[] rightColorStrip = new SKColor[] {
                            new SKColor(v10, v10, v10),
                            new SKColor(v10, v10, v10),
                            new SKColor(v11, v11, v11),
                            new SKColor(v11, v11, v11)
                        };
                            FillWithVariableColor(canvas, mid2, rightColorStrip, topRight, new SKSizeI(borderx + 20, divY));
                        }

                        // Each of the four outer corner cells also gets a solid square in its
                        // corner value, covering the area where a horizontal and a vertical strip
                        // would meet.
                        if (i == 0 && j == 0)
                        {
                            FillWithSolidColor(canvas, 0, 0, borderx, bordery, v00);
                        }

                        if (i == GetColumns() - 2 && j == 0)
                        {
                            FillWithSolidColor(canvas, (int)topRight.X, 0, borderx + 20, bordery, v10);
                        }

                        if (i == GetColumns() - 2 && j == GetRows() - 2)
                        {
                            FillWithSolidColor(canvas, (int)botRight.X, (int)botRight.Y, borderx + 20, bordery + 20, v11);
                        }

                        if (i == 0 && j == GetRows() - 2)
                        {
                            FillWithSolidColor(canvas, 0, (int)botLeft.Y, borderx, bordery + 20, v01);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // The flip runs once, after all cells, strips and corners are drawn.
            BitmapHelpers.FlipVertical(image);
            sw.Stop();
            DebugDrawing.LogDebugMessage("Normaler Pixelcheckerdatensatz fertig \r\n" + sw.ElapsedMilliseconds.ToString() + "ms\r\n");
        }

        return image;
    }

    /// <summary>
    /// Fills a w × h rectangle at x, y with the grey of the given level.
    /// </summary>
    void FillWithSolidColor(SKCanvas c, int x, int y, int w, int h, byte color)
    {
        using (SKPaint p = new SKPaint())
        {
            p.Style = SKPaintStyle.Fill;
            p.Color = new SKColor(color, color, color);

            c.DrawRect(x, y, w, h, p);
        }
    }
    /// <summary>
    /// Builds the four rectangle corners clockwise from the top-left (top-left, top-right,
    /// bottom-right, bottom-left) and turns the int mid into a grey colour.
    /// </summary>
    void FillWithVariableColor(SKCanvas c, int mid, SKColor[] colors, SKPointI topleft, SKSizeI size)
    {
        SKPoint[] corners = new SKPoint[] {
            new SKPointI(topleft.X, topleft.Y),
            new SKPointI(topleft.X+size.Width,topleft.Y),
            new SKPointI(topleft.X+size.Width,topleft.Y+size.Height),
            new SKPointI(topleft.X,topleft.Y+size.Height)
            };

        FillWithVariableColor(c, new SKColor((byte)mid, (byte)mid, (byte)mid), colors, corners);
    }
    /// <summary>
    /// Shades a quadrilateral by splitting it into four triangles that meet at its centre. Corner
    /// colours are interpolated toward mid there, so points and colors must each hold at least four
    /// entries.
    /// </summary>
    void FillWithVariableColor(SKCanvas c, SKColor mid, SKColor[] colors, SKPoint[] points)
    {
        float mx = 0, my = 0;

        for (int k = 0; k < points.Length; k++)
        {
            mx += points[k].X;
            my += points[k].Y;
        }

        // The centre is the mean of the four points; for corners (0,0), (10,0), (10,10) and (0,10)
        // it is (5,5).
        SKPoint middle = new SKPoint(mx * 0.25f, my * 0.25f);

        using (SKPaint baseLineTemplate = new SKPaint())
        {
            for (int i = 0; i < 4; i++)
            {
                // n wraps from 3 back to 0, so the edges run 0-1, 1-2, 2-3 and 3-0.
                int n = i == 3 ? 0 : i + 1;

                c.DrawVertices(SKVertexMode.Triangles,
                    new SKPoint[] { points[i], points[n], middle },
                    new SKColor[] { colors[i], colors[n], mid }, baseLineTemplate);

            }
        }
    }


    /// <summary>
    /// Joins the data path, the id's default text form, the fixed folder part and data. No
    /// separator is added between the path and the id, or between the id and the folder part.
    /// </summary>
    public static string ComposeKey(string data, Guid id)
    {
        string first = AppHost.GetDataPath();
        string second = id.ToString();
        string third = "initializationdata\\seeds\\";
        string fourth = data;
        return first + second + third + fourth;
    }
}
