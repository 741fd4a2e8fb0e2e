// Stand-in for NativeExportService, the managed wrapper of the printer maker's native export
// library (a Windows-only DLL that turns a model and its layers into the printer's job file; no
// package registry serves it). It keeps the settings the program hands it and the state of the
// calls, but it cannot write the job file: Start, LoadModel and Run answer NotAvailable, and the
// Read calls of a file leave the caller's values unchanged. PrintJobFile only logs these codes.
using System;

/// <summary>Session with the native export library: settings, model, run, and reading back a file.</summary>
internal sealed class NativeExportService
{
    /// <summary>Status code for success, as the native calls return it.</summary>
    public const int Ok = 0;

    /// <summary>Status code returned where the native library would be needed.</summary>
    public const int NotAvailable = -1;

    public ServiceMode Mode { get; private set; }

    public string ProfileName { get; private set; } = string.Empty;

    public int CustomSetting1 { get; private set; }

    public int CustomSetting2 { get; private set; }

    public double LayerThickness { get; private set; }

    public int BaseLayers { get; private set; }

    public string DataFolder { get; private set; } = string.Empty;

    public string OutputPath { get; private set; } = string.Empty;

    public string Description { get; private set; } = string.Empty;

    public int PlatformType { get; private set; }

    public int MaxSteps { get; private set; }

    public bool IsStarted { get; private set; }

    public bool IsOpen { get; private set; }

    /// <summary>Starts a session; without the native library it cannot start.</summary>
    public int Start(ServiceMode mode)
    {
        Mode = mode;
        IsStarted = false;
        return NotAvailable;
    }

    public int SetProfile(string name, int customSetting1, double layerThickness, int customSetting2)
    {
        ProfileName = name ?? string.Empty;
        CustomSetting1 = customSetting1;
        LayerThickness = layerThickness;
        CustomSetting2 = customSetting2;
        return Ok;
    }

    public int SetBaseLayers(int count)
    {
        BaseLayers = count;
        return Ok;
    }

    public int SetDataFolder(string folder)
    {
        DataFolder = folder ?? string.Empty;
        return Ok;
    }

    public int SetOutputPath(string path)
    {
        OutputPath = path ?? string.Empty;
        return Ok;
    }

    /// <summary>
    /// Hands the binary STL at stlBuffer (length bytes, pinned by the caller) with the model's
    /// size, placement and offsets to the library; without it the model cannot be loaded.
    /// </summary>
    public int LoadModel(IntPtr stlBuffer, uint length, float sizeX, float sizeY, float sizeZ, float maxX, float maxY, float minZ, float offsetX, float offsetY)
    {
        return NotAvailable;
    }

    public int SetDescription(string description)
    {
        Description = description ?? string.Empty;
        return Ok;
    }

    public int SetPlatformType(int type)
    {
        PlatformType = type;
        return Ok;
    }

    public int SetMaxSteps(int steps)
    {
        MaxSteps = steps;
        return Ok;
    }

    /// <summary>Runs the export; without the native library no file is written.</summary>
    public int Run()
    {
        return NotAvailable;
    }

    public void Close()
    {
        IsStarted = false;
    }

    /// <summary>Opens a job file for reading; the reads below then leave their values as given.</summary>
    public void Open(string path)
    {
        IsOpen = false;
    }

    public void ReadProfile(ref string name, ref string description, out double layerThickness)
    {
        layerThickness = 0;
    }

    public void ReadPixelSize(ref float x, ref float y)
    {
    }

    public void ReadBoardInfo(ref short boardIndex, ref int scanSpeed, ref float exposure)
    {
    }

    public void Release()
    {
        IsOpen = false;
    }
}
