/*
 * Holds summary values for a record's contours, namely a scale, a contour count, a summed ink
 * value and the bounds of the contour extremes, together with an offset and eight buckets. Read
 * and Write use one fixed binary layout: six floats, one uint, one float and eight uints, which is
 * 64 bytes in all. Write always emits exactly eight buckets, so Read can load back anything Write
 * produced.
 */
using System;
using System.IO;

internal sealed class RegionStatistics
{
    private float offset;

    /// <summary>
    /// Eight buckets, matching the count that Read and Write fix.
    /// </summary>
    private uint[] buckets = new uint[8];

    private float scale;

    private float total;

    private float minX;

    private float minY;

    private float maxX;

    private float maxY;

    private uint count;

    public RegionStatistics()
    {
    }

    /// <summary>
    /// Scale comes from the record's CenterZ and offset is 0. An empty contour list returns early,
    /// leaving count, total and bounds at zero and all buckets zero.
    /// </summary>
    public RegionStatistics(ProfileDataRecord record)
    {
        this.SetScale(record.CenterZ);
        this.SetOffset(0f);
        if (record.GetContourList().Count == 0)
        {
            return;
        }
        this.SetCount((uint)record.GetContourList().Count);
        // The total is the sum of each contour's ink() value.
        this.SetTotal((float)System.Linq.Enumerable.Sum(record.GetContourList(), (Contour contour) => contour.ink()));
        // Minimums come from each contour's MinPoint and maximums from its MaxPoint; the two are not mixed.
        this.SetMinX((float)System.Linq.Enumerable.Min(record.GetContourList(), (Contour contour) => contour.MinPoint.X));
        this.SetMinY((float)System.Linq.Enumerable.Min(record.GetContourList(), (Contour contour) => contour.MinPoint.Y));
        this.SetMaxX((float)System.Linq.Enumerable.Max(record.GetContourList(), (Contour contour) => contour.MaxPoint.X));
        this.SetMaxY((float)System.Linq.Enumerable.Max(record.GetContourList(), (Contour contour) => contour.MaxPoint.Y));
    }

    public float GetScale()
    {
        return this.scale;
    }

    public void SetScale(float value)
    {
        this.scale = value;
    }

    public float GetTotal()
    {
        return this.total;
    }

    public void SetTotal(float value)
    {
        this.total = value;
    }

    public float GetMinX()
    {
        return this.minX;
    }

    public void SetMinX(float value)
    {
        this.minX = value;
    }

    public float GetMinY()
    {
        return this.minY;
    }

    public void SetMinY(float value)
    {
        this.minY = value;
    }

    public float GetMaxX()
    {
        return this.maxX;
    }

    public void SetMaxX(float value)
    {
        this.maxX = value;
    }

    public float GetMaxY()
    {
        return this.maxY;
    }

    public void SetMaxY(float value)
    {
        this.maxY = value;
    }

    public uint GetCount()
    {
        return this.count;
    }

    public void SetCount(uint value)
    {
        this.count = value;
    }

    public float GetOffset()
    {
        return this.offset;
    }

    public void SetOffset(float value)
    {
        this.offset = value;
    }

    public uint[] GetBuckets()
    {
        return this.buckets;
    }

    public void SetBuckets(uint[] value)
    {
        this.buckets = value;
    }

    /// <summary>
    /// Reads fields in the same order that Write emits them and always allocates eight buckets.
    /// </summary>
    public static RegionStatistics Read(BinaryReader reader)
    {
        RegionStatistics stats = new RegionStatistics();
        stats.SetScale(reader.ReadSingle());
        stats.SetTotal(reader.ReadSingle());
        stats.SetMinX(reader.ReadSingle());
        stats.SetMinY(reader.ReadSingle());
        stats.SetMaxX(reader.ReadSingle());
        stats.SetMaxY(reader.ReadSingle());
        stats.SetCount(reader.ReadUInt32());
        stats.SetOffset(reader.ReadSingle());
        stats.SetBuckets(new uint[8]);
        for (int i = 0; i < stats.GetBuckets().Length; i++)
        {
            stats.GetBuckets()[i] = reader.ReadUInt32();
        }
        return stats;
    }

    public static void Write(RegionStatistics source, BinaryWriter writer)
    {
        RegionStatistics stats = new RegionStatistics();
        writer.Write(source.GetScale());
        writer.Write(source.GetTotal());
        writer.Write(source.GetMinX());
        writer.Write(source.GetMinY());
        writer.Write(source.GetMaxX());
        writer.Write(source.GetMaxY());
        writer.Write(source.GetCount());
        writer.Write(source.GetOffset());
        stats.SetBuckets(new uint[8]);
        // Pads or truncates to eight: a 5-bucket source writes its 5 values then 3 zeros, while a
        // 10-bucket source writes only its first 8.
        Array.Copy(source.GetBuckets(), stats.GetBuckets(), Math.Min(stats.GetBuckets().Length, source.GetBuckets().Length));
        for (int i = 0; i < stats.GetBuckets().Length; i++)
        {
            writer.Write(stats.GetBuckets()[i]);
        }
    }

    public override string ToString()
    {
        return $"minx {this.GetScale()},miny {this.GetTotal()},minz {this.GetMinX()},maxx {this.GetMinY()},maxy {this.GetMaxX()},maxz {this.GetMaxY()},nmember {this.GetCount()},vol {this.GetOffset()},import {this.GetBuckets()}";
    }
}
