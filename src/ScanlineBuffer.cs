/*
 * Records image rows as run lists instead of pixels, with one list slot per row. ReadRegion stores
 * a run of one value, as a single ValueRun for one pixel or as RepeatRun entries for longer runs.
 * WriteRegion stores each source value as its own ValueRun, and neither method stores the values 0
 * and 255. ResizeHeight trims a row's lists, which are read back through GetRunLists and
 * GetValueLists. The output members give an empty array or do nothing, and alpha and totalOpacity
 * are left untouched.
 */
using System.Collections.Generic;

internal sealed class ScanlineBuffer : ILayerData
{
    private int _width;
    private int _height;
    private int size;

    /// <summary>
    /// Indexed by row; an entry stays null until the first run for that row, so readers must expect
    /// null rows.
    /// </summary>
    private List<RepeatRun>[] segments;
    private List<ValueRun>[] segments12Bit;

    private List<ExposureInfo> _layers = new List<ExposureInfo>();

    public ScanlineBuffer(int width, int height)
    {
        SetWidth(width);
        SetHeight(height);
        SetRunLists(new List<RepeatRun>[height]);
        SetValueLists(new List<ValueRun>[height]);
    }


    public int GetLayerCount()
    {
        return this._width;
    }

    private void SetWidth(int value)
    {
        this._width = value;
    }

    public int Height
    {
        get => this._height;
    }

    private void SetHeight(int value)
    {
        this._height = value;
    }

    public List<ExposureInfo> GetLayers()
    {
        return this._layers;
    }

    public void SetLayers(List<ExposureInfo> layers)
    {
        this._layers = layers;
    }

    public bool IsSupported()
    {
        return true;
    }

    public int GetHeight()
    {
        return this.size;
    }

    public void SetDepth(int value)
    {
        this.size = value;
    }

    public List<RepeatRun>[] GetRunLists()
    {
        return this.segments;
    }

    public void SetRunLists(List<RepeatRun>[] runLists)
    {
        this.segments = runLists;
    }

    public List<ValueRun>[] GetValueLists()
    {
        return this.segments12Bit;
    }

    public void SetValueLists(List<ValueRun>[] valueLists)
    {
        this.segments12Bit = valueLists;
    }


    public byte[] GetTestFrame()
    {
        return new byte[0];
    }

    public void ReadRegion(int x, int y, int right, byte value, bool marker, ref long alpha, ref long totalOpacity)
    {
        byte val = ByteCodec.GetByteWithLowerLimitOf0(value);

        // 0 and 255 are not recorded; only values in between produce entries.
        if (val == 255 || val == 0)
        {
            return;
        }

        int run = (right - x) + 1;

        // A one-pixel run is stored as a ValueRun at x instead of a RepeatRun.
        if (run == 1)
        {
            if (this.segments12Bit[y] == null)
            {
                this.segments12Bit[y] = new List<ValueRun>();
            }

            List<ValueRun> list = this.segments12Bit[y];
            ValueRun segment = new ValueRun();

            segment.number = x;

            segment.code = val;


            list.Add(segment);

            return;
        }

        if (this.segments[y] == null)
        {
            this.segments[y] = new List<RepeatRun>();
        }

        // A RepeatRun covers at most 255 pixels, so longer runs are split: 600 pixels from x give
        // runs of 255, 255 and 90 at x, x+255 and x+510.
        while (run > 255)
        {
            this.segments[y].Add(new RepeatRun(x, 255, val));

            x += 255;
            run -= 255;
        }

        this.segments[y].Add(new RepeatRun(x, run, val));
    }

    public void WriteRegion(int x, int y, int length, byte[] values, int offset, bool marker, ref long alpha,
        ref long totalOpacity)
    {
        // The row's value list is created on each call, even if no value ends up stored.
        if (this.segments12Bit[y] == null)
        {
            this.segments12Bit[y] = new List<ValueRun>();
        }

        int currentX = x;

        do
        {
            byte val = ByteCodec.GetByteWithLowerLimitOf0(values[offset]);

            if (val > 0)
            {
                if (val < 255)
                {
                    this.segments12Bit[y].Add(new ValueRun(currentX, val));
                }
            }

            currentX++;
            offset++;
            length--;
        } while (length != 0);
    }

    public void ResizeHeight(int y)
    {
        if (this.segments[y] != null)
        {
            // Trims spare capacity from row y's lists; rows that hold no entries stay null.
            this.segments[y].TrimExcess();
        }

        if (this.segments12Bit[y] != null)
        {
            this.segments12Bit[y].TrimExcess();
        }
    }

    private void FreeMemory()
    {
        if (this.segments != null)
        {
            this.segments = null;
        }
    }

    public void ResizeWidth(int y)
    {
    }

    public void ApplyToSaveBmp()
    {
    }

    public void CopyFrom(ChunkHeader header, int index)
    {
    }

    // ILayerData names for the members above.
    public int GetWidth() => Height;
    public bool IsLoaded() => IsSupported();
    public byte[] GetData() => GetTestFrame();
    public void Complete() => ApplyToSaveBmp();
}
