/*
 * Layered raster data with a width, height and layer count, exposure info per layer, raw byte
 * access, and calls that read and write regions.
 */
#nullable enable
using System.Collections.Generic;

public interface ILayerData
{
    List<ExposureInfo> GetLayers();
    void SetLayers(List<ExposureInfo> layers);
    bool IsLoaded();
    int GetLayerCount();
    int GetWidth();
    int GetHeight();
    void SetDepth(int depth);
    byte[] GetData();
    /// <summary>
    /// ReadRegion takes one byte value and WriteRegion takes an array and a length; both pass area
    /// and count by ref, so the callee can change the caller's variables.
    /// </summary>
    void ReadRegion(int layer, int x, int y, byte value, bool antialias, ref long area, ref long count);
    void WriteRegion(int layer, int x, int y, byte[] data, int length, bool antialias, ref long area, ref long count);
    void ResizeWidth(int width);
    void ResizeHeight(int height);
    void Complete();
    void CopyFrom(ChunkHeader header, int index);
}
