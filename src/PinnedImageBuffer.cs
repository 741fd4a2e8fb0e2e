/*
 * Holds one slice image as a four-byte-per-pixel array and hands that array's address to the
 * device engine instead of writing to a stream. EncodePixels builds the array, and Deserialize,
 * which must run after it, pins the array and asks the engine to generate layers for the slice,
 * logging the returned code. ReadRecord and ProcessBytes are not supported and throw.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class PinnedImageBuffer : RasterLayer
{
    private byte[] pixelData;

    public GCHandle PinnedHandle;

    public PinnedImageBuffer(int index, float height, float thickness)
        : base(index, height, thickness)
    {
    }

    public override void ReadRecord(Stream stream, ElementContext context)
    {
        throw new NotSupportedException();
    }

    public override void Deserialize(Stream stream, ElementContext context)
    {
        DeviceSession deviceSession = (DeviceSession)context;
        int layerIndex = this.SliceIndex;
        if (layerIndex < 0)
        {
            throw new Exception(ResourceStrings.GetString(1582406263));
        }
        // Pinning stops the garbage collector from moving the array while the engine works with
        // its raw address; the handle is kept in PinnedHandle.
        this.PinnedHandle = GCHandle.Alloc(this.pixelData, GCHandleType.Pinned);
        nint address = this.PinnedHandle.AddrOfPinnedObject();
        if (PinnedImageBuffer.CallbackHolder.Callback == null)
        {
            PinnedImageBuffer.CallbackHolder.Callback = new SuperfineSlicer.ProgressCallback(PinnedImageBuffer.OnProgress);
        }
        int result = deviceSession.GetEngine().GenerateLayers(this.SliceIndex, layerIndex, address, this.pixelData.Length, null);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582406167) + this.SliceIndex.ToString() + ResourceStrings.GetString(1582503551) + result.ToString());
    }

    private static void OnProgress(float progress)
    {
        Console.WriteLine(progress.ToString() + ResourceStrings.GetString(1582507575));
    }

    public override byte[] ProcessBytes(ElementContext context, byte[] buffer = null)
    {
        throw new NotSupportedException();
    }

    public override void EncodePixels(byte[] data, ElementContext context)
    {
        // Each input byte fills three bytes and is followed by 255, so the input byte 0x40 becomes
        // 40 40 40 FF and the buffer is four times the input length.
        this.pixelData = new byte[data.Length * 4];
        for (int i = 0; i < data.Length; i++)
        {
            this.pixelData[i * 4] = data[i];
            this.pixelData[i * 4 + 1] = data[i];
            this.pixelData[i * 4 + 2] = data[i];
            this.pixelData[i * 4 + 3] = byte.MaxValue;
        }
    }

    private static class CallbackHolder
    {
        public static SuperfineSlicer.ProgressCallback Callback;
    }
}
