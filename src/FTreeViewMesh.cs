using System;
using System.IO;
using System.Linq;
using VariousUtils;
using wstring = System.String;

// DataChunk is the layer record of a file format whose reader (Version, layerDefsOffset, GetExtraOffset3,
// ResX/ResY) is not in the project, and nothing uses it; it is left out of the build until that format exists.
#if LAYER_RECORD_FORMAT
internal sealed class DataChunk : RasterLayer
{
    public int DataOffset;
    public int DataLength;
    public float Origin;
    public float MaxValue;
    public float Start;
    public float Height;
    uint flags;
    public byte[] Reserved;

    public uint ExtendedOffset, TableCount, ExtendedArea;
    public float[] Coefficients = new float[8];

    public DataChunk(int i, float w, float h, float d, float x, float y) : base(i, w, h, null)
    {
        Start = d;
        Origin = x;
        MaxValue = y;
        Height = h;
    }

    public uint GetFlags()
    {
        return flags;
    }

    public void SetFlags(uint i)
    {
        flags = i;
    }


    public override void __n4b141bfbf220d0f8babc0578(Stream s, ElementContext cgi)
    {
        CtbFile sf = (CtbFile)cgi;
        BinaryReader br = new(s);

        long save_spot = br.BaseStream.Position;

        DataOffset = br.ReadInt32();
        DataLength = br.ReadInt32();
        Origin = br.ReadSingle();
        MaxValue = br.ReadSingle();
        Start = br.ReadSingle();
        Height = br.ReadSingle();
        Reserved = br.ReadBytes(8);

        long streamLength = br.BaseStream.Length;
        // Check bounds before seeking so a corrupt record fails clearly. Comparing DataLength
        // against the remaining length avoids the overflow that adding DataOffset to DataLength
        // could cause.
        if (DataOffset < 0 || DataLength < 0 || DataOffset > streamLength || DataLength > streamLength - DataOffset)
            throw new InvalidDataException("Layer data lies outside the file.");

        br.BaseStream.Position = DataOffset;
        SetImageData(br.ReadBytes(DataLength));

        if (sf.Version >= 518)
        {
            // Extended entries are 44 bytes each (three uints and eight floats). With SliceIndex = 2 the
            // entry starts 88 bytes after the 24-byte header.
            s.Position = sf.GetExtraOffset3() + 12u + 4u + 4u + 4u + asdw * 44;

            ExtendedOffset = br.ReadUInt32();
            TableCount = br.ReadUInt32();
            ExtendedArea = br.ReadUInt32();

            for (int i = 0; i < Coefficients.Length; i++)
            {
                Coefficients[i] = br.ReadSingle();
            }
        }

        // The fixed record is 32 bytes (two ints, four floats, eight reserved bytes). Returning
        // here leaves the stream at the next record despite the jumps to image and extended data.
        br.BaseStream.Position = save_spot + 32;

        DataLength = (int)__nf47df8cfe72ebb6ecaad9e29(); //Update this if the data changed.
    }

    public override void Deserialize(Stream s, ElementContext cgi)
    {
        CtbFile sf = (CtbFile)cgi;

        // The image goes wherever the stream stood on entry, so the caller must place it before
        // the call.
        DataOffset = (int)s.Position;
        // Layer definitions are 32-byte records indexed by SliceIndex, matching the size read above.
        s.Position = sf.layerDefsOffset + 12u + 4u + 4u + asdw * 32;

        BinaryWriter bw = new(s);


        bw.Write(DataOffset);
        bw.Write(DataLength);

        bw.Write(Origin);
        bw.Write(MaxValue);
        bw.Write(Start);
        bw.Write(Height);

        bw.Write(Reserved);

        if (sf.Version >= 518)
        {
            s.Position = sf.GetExtraOffset3() + 12u + 4u + 4u + 4u + asdw * 44;

            bw.Write(DataOffset);
            bw.Write(DataLength);
            bw.Write((uint)ExposedArea);

            for (int i = 0; i < Coefficients.Length; i++) bw.Write(Coefficients[i]);
        }

        s.Position = DataOffset;
        bw.Write(GetImageData());
    }

    public override byte[] ProcessBytes(ElementContext cgi, byte[] d = null)
    {
        CtbFile sf = (CtbFile)cgi;

        return PixelRunCodec.DecodeNibbleRuns(sf.ResX, sf.ResY, GetImageData());
    }

    public override void __n3c4c415c721bcf92795abbe7(byte[] b, ElementContext cgi)
    {
        CtbFile sf = (CtbFile)cgi;

        // Writing always emits these 8 bytes, so a fresh image needs a zeroed array.
        Reserved = new byte[8];

        SetImageData(PixelRunCodec.EncodeNibbleRuns(b));

        DataLength = (int)__nf47df8cfe72ebb6ecaad9e29(); //Update this if the data changed.
    }
}

#endif

internal sealed class SegmentShape : VisitorBase
{
    Vector3 start;
    Vector3 end;
    Ray bounds;
    float radius;

    public SegmentShape(Vector3 s, Vector3 e)
    {
        SetStart(s);
        SetEnd(e);

        Vector3 center = e - s;
        SetRadius(center.Length());

        SetBounds(new Ray(s, e - s));
    }

    public Vector3 GetStart()
    {
        return start;
    }

    public void SetStart(Vector3 m)
    {
        start = m;
    }


    public Vector3 GetEnd()
    {
        return end;
    }

    public void SetEnd(Vector3 m)
    {
        end = m;
    }

    public Ray GetBounds()
    {
        return bounds;
    }

    public void SetBounds(Ray m)
    {
        bounds = m;
    }


    public float GetRadius()
    {
        return radius;
    }

    public void SetRadius(float m)
    {
        radius = m;
    }


    public SegmentShape Clone5()
    {
        return (SegmentShape)CloneCore();
    }
    protected override VisitorBase CloneCore()
    {
        SegmentShape ret = (SegmentShape)base.CloneCore();


        ret.SetStart(start);
        ret.SetEnd(end);
        ret.SetBounds(bounds);
        ret.SetRadius(radius);


        return ret;
    }

    public override bool Contains(Vector3 s)
    {
        return false;
    }
    public override bool Intersects(BoundingBox2 p)
    {
        // An endpoint inside the box counts as a hit even when the ray test would miss.
        if (p.Contains(start))
            return true;
        if (p.Contains(end))
            return true;

        float dist = p.RayEntryDistance(bounds);
        // Only entries strictly between 0 and the radius count. Zero or negative distances are
        // misses.
        if (dist > 0f)
            if (dist < radius)
                return true;

        return false;
    }
    public override bool IntersectsTriangle(Entity p)
    {
        float dist = p.IntersectRay(bounds);
        if (dist > 0f)
            if (dist < radius) //too close
                return false;

        return true;
    }
}
