// Stand-in for NativeExportService, the program's wrapper of the native, Windows-only library that
// writes and reads .3wn print jobs (PrintJobFile); no package registry serves that library. Every
// call answers with Unavailable (a nonzero status, which PrintJobFile only logs); nothing is
// written, and reading leaves the values as they are. Layer images handed over (AddLayer) are
// counted only.
using System;

internal sealed class NativeExportService
{
    /// <summary>Status every call returns: the native library is not present.</summary>
    public const int Unavailable = -1;

    private int layerCount;

    /// <summary>Layer images handed over since Start.</summary>
    public int GetLayerCount() => layerCount;

    public int Start(ServiceMode mode)
    {
        layerCount = 0;
        return Unavailable;
    }

    public int SetProfile(string name, int setting1, double layerHeight, int setting2) => Unavailable;

    public int SetBaseLayers(int count) => Unavailable;

    public int SetDataFolder(string folder) => Unavailable;

    public int SetOutputPath(string path) => Unavailable;

    public int LoadModel(IntPtr stl, uint length, float cornerCut, float cornerFill, float cornerSkew, float beamTop, float beamLongitude, float beamAzimuth, float xOffset, float yOffset) => Unavailable;

    public int SetDescription(string description) => Unavailable;

    public int SetPlatformType(int type) => Unavailable;

    /// <summary>Takes one layer image (one byte per pixel, pinned by the caller).</summary>
    public int AddLayer(int index, IntPtr pixels, uint length)
    {
        layerCount++;
        return Unavailable;
    }

    public int SetMaxSteps(int steps) => Unavailable;

    public int Run() => Unavailable;

    public int Close() => Unavailable;

    public int Open(string path) => Unavailable;

    public int ReadProfile(ref string name, ref string description, out double layerHeight)
    {
        layerHeight = 0;
        return Unavailable;
    }

    public int ReadPixelSize(ref float x, ref float y) => Unavailable;

    public int ReadBoardInfo(ref short boardIndex, ref int scanSpeed, ref float exposure) => Unavailable;

    public int Release() => Unavailable;
}
