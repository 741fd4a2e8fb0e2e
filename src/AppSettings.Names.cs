using System.Collections.Generic;

/// <summary>AppSettings members under the names their callers use.</summary>
internal static partial class AppSettings
{
    /// <summary>The selected machine.</summary>
    public static FCore.pelleria.Machine vof() => GetSelectedMachine();

    /// <summary>The loaded models.</summary>
    public static List<FCore.objects.RenderContext> vfo => LoadedModels;

    /// <summary>The shading (camera) mode of the view.</summary>
    public static ShadingMode vgl
    {
        get => ViewMode;
        set => ViewMode = value;
    }

    /// <summary>True when the given tool is the active one.</summary>
    public static bool vme(ModeBase tool) => IsSameTool(tool);

    /// <summary>The active tool (mode); the placeholder mode when none is active.</summary>
    public static ModeBase ActiveMode => activeTool;

    /// <summary>True when a tool other than the placeholder mode is active.</summary>
    public static bool HasActiveMode() => HasCustomTool();

    /// <summary>Activates a tool (see SetTool).</summary>
    public static bool SetMode(ModeBase mode, bool zoomExtends) => SetTool(mode, zoomExtends);

    /// <summary>The undo history of this layer.</summary>
    public static UndoRedoHistory History => UndoStack;

    /// <summary>The selected machine (its origin and size).</summary>
    public static FCore.pelleria.Machine Instance() => GetSelectedMachine();

    /// <summary>The selected print profile.</summary>
    public static FCore.pelleria.PrintProfile voh() => GetPrintProfile();

    /// <summary>The user's settings under the names of their groups.</summary>
    public static FCore.code.PelleRia GetPreferences() => GetSettings();

    public static FCore.code.PelleRia GetViewSettings() => GetSettings();

    public static FCore.code.PelleRia GetSettingsState() => GetSettings();

    public static FCore.code.PelleRia GetConfig() => GetSettings();

    /// <summary>The running background job (support generation, checks).</summary>
    public static IComputeJob vkh() => GetActiveView();

    /// <summary>Sets the running background job.</summary>
    public static void vki(IComputeJob job) => SetActiveView(job);

    /// <summary>True while many objects are changed in one go (the key handler's batch moves).</summary>
    public static bool IsBatchUpdating;

    public static void SetMeasuring(bool value) => IsMeasuring = value;

    public static void SetSlicing(bool value) => IsSliceEnabled = value;
}
