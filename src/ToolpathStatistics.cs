/*
 * Summary of one mesh block: start height, a total taken from chunk volumes, XY bounds, chunk
 * count, an offset and eight unsigned buckets. The block constructor fills these from the block's
 * chunks. Read and Write share a fixed binary layout of six floats, a uint count, a float offset
 * and eight uints, 64 bytes in all. The two methods must keep the same field order.
 */
using System.IO;
using System.Linq;

internal sealed class ToolpathStatistics
{
    private float _start;
    private float _totalLength;
    private float _minX;
    private float _minY;
    private float _maxX;
    private float _maxY;
    private uint _count;
    private float _offset;
    /// <summary>
    /// Defaults to eight zeros.
    /// </summary>
    private uint[] _buckets = new uint[8];

    public ToolpathStatistics()
    {
    }
    
    /// <summary>
    /// Start always comes from ZBottom and the offset is always 0, even for an empty block.
    /// </summary>
    public ToolpathStatistics(MeshBlock block)
    {
        SetStart(block.ZBottom);
        SetOffset(0f);
        
        // An empty block keeps count, total and bounds at 0 rather than at any extreme value.
        if (block.GetChunks().Count == 0)
        {
            return;
        }
        SetCount((uint)block.GetChunks().Count);
        // The total is the sum of each chunk's GetVolume, cast to float.
        SetTotalLength((float)block.GetChunks().Sum(chunk => chunk.GetVolume()));
        // Bounds use each chunk's own Min and Max corners: chunks spanning X 2–5 and 4–9 give MinX
        // 2 and MaxX 9.
        SetMinX((float)block.GetChunks().Min(chunk => chunk.Min.X));
        SetMinY((float)block.GetChunks().Min(chunk => chunk.Min.Y));
        SetMaxX((float)block.GetChunks().Max(chunk => chunk.Max.X));
        SetMaxY((float)block.GetChunks().Max(chunk => chunk.Max.Y));
    }

    public float GetStart()
    {
        return _start;
    }

    public void SetStart(float value)
    {
        _start = value;
    }

    public float GetTotalLength()
    {
        return _totalLength;
    }

    public void SetTotalLength(float value)
    {
        _totalLength = value;
    }

    public float GetMinX()
    {
        return _minX;
    }

    public void SetMinX(float value)
    {
        _minX = value;
    }

    public float GetMinY()
    {
        return _minY;
    }

    public void SetMinY(float value)
    {
        _minY = value;
    }

    public float GetMaxX()
    {
        return _maxX;
    }

    public void SetMaxX(float value)
    {
        _maxX = value;
    }

    public float GetMaxY()
    {
        return _maxY;
    }

    public void SetMaxY(float value)
    {
        _maxY = value;
    }

    public uint GetCount()
    {
        return _count;
    }

    public void SetCount(uint value)
    {
        _count = value;
    }

    public float GetOffset()
    {
        return _offset;
    }

    public void SetOffset(float value)
    {
        _offset = value;
    }

    public uint[] GetBuckets()
    {
        return _buckets;
    }

    public void SetBuckets(uint[] value)
    {
        _buckets = value;
    }

    /// <summary>
    /// Fields are read in exactly the order Write emits them; a stream holding fewer than 64 bytes
    /// makes BinaryReader throw EndOfStreamException.
    /// </summary>
    public static ToolpathStatistics Read(BinaryReader z)
    {
        var stats = new ToolpathStatistics();
        stats.SetStart(z.ReadSingle());
        stats.SetTotalLength(z.ReadSingle());
        stats.SetMinX(z.ReadSingle());
        stats.SetMinY(z.ReadSingle());
        stats.SetMaxX(z.ReadSingle());
        stats.SetMaxY(z.ReadSingle());
        stats.SetCount(z.ReadUInt32());
        stats.SetOffset(z.ReadSingle());
        // A fresh eight-entry array is made each time, because the bucket count is fixed by the
        // format and not stored in the stream.
        stats.SetBuckets(new uint[8]);
        int i = 0;
        while (i < stats.GetBuckets().Length)
        {
            stats.GetBuckets()[i] = z.ReadUInt32();
            i++;
        }
        return stats;
    }

    public static void Write(ToolpathStatistics stats, BinaryWriter z)
    {
        z.Write(stats.GetStart());
        z.Write(stats.GetTotalLength());
        z.Write(stats.GetMinX());
        z.Write(stats.GetMinY());
        z.Write(stats.GetMaxX());
        z.Write(stats.GetMaxY());
        z.Write(stats.GetCount());
        z.Write(stats.GetOffset());
        var buckets = stats.GetBuckets();
        var i = 0;
        // Exactly eight uints are written: a null or shorter array is padded with 0u and entries
        // past the eighth are dropped, so Read always finds the 64 bytes it expects.
        while (i < 8)
        {
            z.Write(buckets != null && i < buckets.Length ? buckets[i] : 0u);
            i++;
        }
    }

    /// <summary>
    /// Each field is emitted as label, separator, value and delimiter, with the buckets last and no
    /// trailing delimiter.
    /// </summary>
    public override string ToString()
    {
        var separator = EncodedStringTable.LookupString(-2032513939);
        var delimiter = EncodedStringTable.LookupString(-2032509674);
        return $"{EncodedStringTable.LookupString(-2032469480)}{separator}{GetStart()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469395)}{separator}{GetTotalLength()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469408)}{separator}{GetMinX()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469381)}{separator}{GetMinY()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469426)}{separator}{GetMaxX()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469439)}{separator}{GetMaxY()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469420)}{separator}{GetCount()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469337)}{separator}{GetOffset()}{delimiter}" +
               $"{EncodedStringTable.LookupString(-2032469364)}{separator}{GetBuckets()}";
    }
}
