using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// A layer of a .3wn job (PrintJobFile): its image (one byte per pixel) is pinned, so the job's
/// native service can read it in place until the job frees it (Handle.Free) after the native run.
/// </summary>
internal sealed class PinnedBuildLayer : LayerWriter
{
    public GCHandle Handle;

    public PinnedBuildLayer(int layerIndex, float zMm, float thicknessMm)
        : base(layerIndex, zMm, thicknessMm, null)
    {
    }

    public override byte[] Decode(SliceBase job, byte[] buffer = null)
    {
        if (buffer == null)
        {
            return GetEncodedData();
        }
        System.Array.Copy(GetEncodedData(), buffer, System.Math.Min(buffer.Length, GetEncodedData().Length));
        return buffer;
    }

    public override void EncodeLayer(byte[] pixels, SliceBase job)
    {
        SetEncodedData((byte[])pixels.Clone());
    }

    /// <summary>Pins the image and hands it to the job's native service.</summary>
    public void WriteNative(Stream stream, SliceBase job)
    {
        if (GetEncodedData() == null)
        {
            return;
        }
        if (!Handle.IsAllocated)
        {
            Handle = GCHandle.Alloc(GetEncodedData(), GCHandleType.Pinned);
        }
        ((PrintJobFile)job).GetNativeExporter().AddLayer(LayerIndex, Handle.AddrOfPinnedObject(), (uint)GetEncodedData().Length);
    }

    /// <summary>The image stays pinned until the job frees it.</summary>
    public override void Dispose()
    {
    }
}
