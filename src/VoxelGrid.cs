/*
 * Holds a byte volume laid out as h slices of w cells, with len bytes per cell, and reorders or
 * edits it in place. The same volume also feeds a contour tracer whose results become a node list.
 * Each instance method changes the array given to the constructor and returns it. The static
 * methods apply the same reorderings to any array passed in. BuildTree appends to the list that
 * GetNodes exposes and SetNodes replaces.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class VoxelGrid
{
    public byte emptyValue = 0xFF;
    public int defaultLevel = 6;

    readonly byte[] laydata;
    readonly int w;
    readonly int h;
    readonly int len;
    List<StateBag> microtome;

    public VoxelGrid(int width, int height, byte[] data)
    {
        this.w = width;
        this.h = height;
        // Integer division gives the bytes per cell: 1,200 bytes at width 10 and height 10 gives
        // 12. A zero width or height throws DivideByZeroException.
        this.len = (data.Length) / (width * height);
        // The array is kept by reference, so every in-place method changes the caller's buffer.
        this.laydata = data;
        SetNodes(new List<StateBag>());
    }

    public List<StateBag> GetNodes()
    {
        return microtome;
    }

    public void SetNodes(List<StateBag> photonLayers)
    {
        this.microtome = photonLayers;
    }

    public void BuildTree(int z)
    {
        // Each contour that GetContours(255) yields becomes a StateBag appended to the node list.
        // The list is never cleared here, so calls for several z values accumulate.
        var mdg = new ContourTracer(laydata, w, h, true, len, z);

        StateBag mdgl, ml;
        foreach (var pg in mdg.GetContours(255))
        {
            mdgl = new StateBag();
            mdgl.SetLayerItems(new List<GridState>());
            mdgl.SetOffsetItems(pg.GetOutline().Select(v => new Vector2(v.X, v.Y)).ToList());
            mdgl.SetSlots(pg.Points);
            mdgl.SetFlagByte(255);
            // Contours one level inside become GridState children of the outer bag. Contours two
            // levels deep become separate top-level StateBags, added ahead of the bag that
            // encloses them. Deeper nesting is not visited.
            foreach (var mg in pg.InnerPolys)
            {
                var mp = new GridState();
                mp.SetItems(mg.GetOutline().Select(v => new Vector2(v.X, v.Y)).ToList());
                mp.SetCells(mg.Points);
                mp.SetMode(255);
                mdgl.GetLayerItems().Add(mp);
                foreach (var pw in mg.InnerPolys)
                {
                    ml = new StateBag();
                    ml.SetLayerItems(new List<GridState>());
                    ml.SetOffsetItems(pw.GetOutline().Select(v => new Vector2(v.X, v.Y)).ToList());
                    ml.SetSlots(pw.Points);
                    ml.SetFlagByte(255);
                    GetNodes().Add(ml);
                }
            }
            GetNodes().Add(mdgl);
        }
    }

    public void ReplaceValue(byte color, byte replacement)
    {
        // Only the first byte of each cell is tested and replaced; with len 4 the indices checked
        // are 0, 4, 8 and so on.
        for (int i = 0; i < laydata.Length; i += len)
        {
            if (laydata[i] == color)
            {
                laydata[i] = replacement;
            }
        }

        return;
    }

    public byte[] RotateSlices()
    {
        // Within each slice, the cells are written back in reverse order through a temporary row,
        // so no byte is overwritten before it is read. With w 3 and len 2, bytes a b c d e f
        // become e f c d a b.
        for (int z = 0; z < h; z++)
        {
            var rowByte = new byte[w * len];
            for (int y = 0; y < w; y++)
            {
                var yInverse = w - y - 1;
                for (int x = 0; x < len; x++)
                {
                    rowByte[yInverse * len + x] = laydata[z * len * w + y * len + x];
                }
            }
            for (int x = 0; x < rowByte.Length; x++)
            {
                laydata[z * len * w + x] = rowByte[x];
            }
        }
        return laydata;
    }

    public static byte[] RotateVolume(
        byte[] input,
        int width,
        int height,
        int pixelsPerByte
    )
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();


        // One buffer serves every row. Each pass fills all of its entries before the copy-back, so
        // nothing from the previous row survives.
        byte[] rowy = new byte[width * pixelsPerByte];

        for (int i = 0; i < height; i++)
        {
            for (int y = 0; y < width; y++)
            {
                int yinv = width - y - 1;
                for (int x = 0; x < pixelsPerByte; x++)
                {
                    rowy[yinv * pixelsPerByte + x] = input[i * pixelsPerByte * width + y * pixelsPerByte + x];
                }
            }

            for (int x = 0; x < rowy.Length; x++)
            {
                input[i * pixelsPerByte * width + x] = rowy[x];
            }
        }

        sw.Stop();

        return input;
    }
    public static byte[] ReverseVolume( byte[] input, int width, int height, int pixelsPerByte)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        int curxyL = 0;
        int curxyR = 0;
        byte barrier = 0;
        byte genesis = 0;

        // Row z swaps byte for byte with row height - z - 1, stopping at the midpoint. With height
        // 5, rows 0 and 4 and rows 1 and 3 trade places, and row 2 stays put.
        for (int z = 0; z < height / 2; z++)
        {
            int wz = (height - z - 1);
            for (int x = 0; x < pixelsPerByte * width; x++)
            {
                curxyL = (z * pixelsPerByte * width) + x;
                curxyR = (wz * pixelsPerByte * width) + x;

                barrier = input[curxyL];
                genesis = input[curxyR];

                input[curxyL] = genesis;
                input[curxyR] = barrier;
                
            }
        }

        sw.Stop();

        return input;
    }

    public byte[] ReverseSlices()
    {
        // Performs the same swap as ReverseVolume, on this grid's own array using h, w and len.
        for (int i = 0; i < h / 2; i++)
        {
            int invi = h - i - 1;

            for (int x = 0; x < w * len; x++)
            {
                var retx = i * w * len + x;
                var revx = invi * w * len + x;
                var testy = laydata[retx];
                var refxx = laydata[revx];

                laydata[retx] = refxx;
                laydata[revx] = testy;
            }
        }
        return laydata;
    }
}
