/*
 * Holds the application's eighteen module instances in static fields and in the Modules list,
 * along with the default presets and text replacements. ResetModules is the entry point: it
 * deletes any existing modules, empties Modules and calls CreateModules. CreateModules fills the
 * preset and category lists, creates each module, stores it both in its field and in Modules, and
 * then compiles every module in list order. Until ResetModules has run, every getter returns null
 * and Modules is empty, and AnyModuleDirty later scans that list for diagnostics.
 */
using System.Collections.Generic;

internal static class ServiceRegistry
{
    /// <summary>
    /// Each field below is filled by CreateModules through its setter; a setter called from
    /// elsewhere replaces the field but leaves the old instance in Modules.
    /// </summary>
    private static LayerSettingsView _workspace;
    private static ViewportControl _canvas;
    private static AntiAliasPanel _selection;
    private static PartMoveTool _camera;
    private static SceneTool _lighting;
    private static SectionLoader _history;
    private static StatusPanel _collision;
    private static ParameterPanel _materials;
    private static SceneToolPanel _layers;
    private static ToolSettingsPage _rendering;
    private static SceneViewTool _physics;
    private static GradientStyle _tools;
    private static SelectionStyle _undoStack;
    private static CommandPanel _clipboard;
    private static SceneView _scene;
    private static ConnectorPlacement _measurement;
    private static PrintParametersPage _exporter;
    private static ViewPlaneTool _audio;

    /// <summary>
    /// Holds the same instances as the fields, in the order CreateModules adds them, which differs
    /// from the field order: Collision and Materials come right after Selection, before Camera.
    /// </summary>
    public static List<ShaderProgram> Modules = new List<ShaderProgram>();
    /// <summary>
    /// DefaultPresets and Categories each hold one entry after CreateModules runs, and both are
    /// rebuilt on every reset.
    /// </summary>
    public static List<IncludeFile> DefaultPresets = new List<IncludeFile>();
    public static List<TextReplacement> Categories = new List<TextReplacement>();

    /// <summary>
    /// These accessors are plain, with no checks; each getter returns null before the first
    /// ResetModules.
    /// </summary>
    public static LayerSettingsView GetWorkspace()
    {
        return _workspace;
    }

    public static void SetWorkspace(LayerSettingsView pValue)
    {
        _workspace = pValue;
    }

    public static ViewportControl GetCanvas()
    {
        return _canvas;
    }

    public static void SetCanvas(ViewportControl pValue)
    {
        _canvas = pValue;
    }

    public static AntiAliasPanel GetSelection()
    {
        return _selection;
    }

    public static void SetSelection(AntiAliasPanel pValue)
    {
        _selection = pValue;
    }

    public static PartMoveTool GetCamera()
    {
        return _camera;
    }

    public static void SetCamera(PartMoveTool pValue)
    {
        _camera = pValue;
    }

    public static SceneTool GetLighting()
    {
        return _lighting;
    }

    public static void SetLighting(SceneTool pValue)
    {
        _lighting = pValue;
    }

    public static SectionLoader GetHistory()
    {
        return _history;
    }

    public static void SetHistory(SectionLoader pValue)
    {
        _history = pValue;
    }

    public static StatusPanel GetCollision()
    {
        return _collision;
    }

    public static void SetCollision(StatusPanel pValue)
    {
        _collision = pValue;
    }

    public static ParameterPanel GetMaterials()
    {
        return _materials;
    }

    public static void SetMaterials(ParameterPanel pValue)
    {
        _materials = pValue;
    }

    public static SceneToolPanel GetLayers()
    {
        return _layers;
    }

    public static void SetLayers(SceneToolPanel pValue)
    {
        _layers = pValue;
    }

    public static ToolSettingsPage GetRendering()
    {
        return _rendering;
    }

    public static void SetRendering(ToolSettingsPage pValue)
    {
        _rendering = pValue;
    }

    public static SceneViewTool GetPhysics()
    {
        return _physics;
    }

    public static void SetPhysics(SceneViewTool pValue)
    {
        _physics = pValue;
    }

    public static GradientStyle GetTools()
    {
        return _tools;
    }

    public static void SetTools(GradientStyle pValue)
    {
        _tools = pValue;
    }

    public static SelectionStyle GetUndoStack()
    {
        return _undoStack;
    }

    public static void SetUndoStack(SelectionStyle pValue)
    {
        _undoStack = pValue;
    }

    public static CommandPanel GetClipboard()
    {
        return _clipboard;
    }

    public static void SetClipboard(CommandPanel pValue)
    {
        _clipboard = pValue;
    }

    public static SceneView GetScene()
    {
        return _scene;
    }

    public static void SetScene(SceneView pValue)
    {
        _scene = pValue;
    }

    public static ConnectorPlacement GetMeasurement()
    {
        return _measurement;
    }

    public static void SetMeasurement(ConnectorPlacement pValue)
    {
        _measurement = pValue;
    }

    public static PrintParametersPage GetExporter()
    {
        return _exporter;
    }

    public static void SetExporter(PrintParametersPage pValue)
    {
        _exporter = pValue;
    }

    public static ViewPlaneTool GetAudio()
    {
        return _audio;
    }

    public static void SetAudio(ViewPlaneTool pValue)
    {
        _audio = pValue;
    }

    /// <summary>
    /// Stops at the first module whose HasDiagnostics returns true; an empty list gives false.
    /// </summary>
    public static bool AnyModuleDirty()
    {
        foreach (var module in Modules)
        {
            if (module.HasDiagnostics())
            {
                return true;
            }
        }

        return false;
    }

    public static void ResetModules()
    {
        // Delete is called on every old module before the list is cleared, so no module leaves the
        // list without being deleted.
        if (Modules.Count > 0)
        {
            foreach (var module in Modules)
            {
                module.Delete();
            }
        }

        Modules.Clear();
        // CreateModules appends to Modules, so the Clear above keeps a reset from doubling the
        // list from 18 to 36 entries.
        CreateModules();
    }

    public static void ResetLog()
    {
        // This touches none of the registry's own fields or lists.
        AppStartup.GetThemeManager().SetLevel(0);
    }

    private static void CreateDefaultPresets()
    {
        // Clearing first keeps repeated resets at one preset instead of adding one more per reset.
        DefaultPresets.Clear();
        var preset = new IncludeFile();
        preset.Name = EncodedStringTable.LookupString(-2032514402);
        preset.Source = EncodedStringTable.LookupString(-2032514329);
        DefaultPresets.Add(preset);
    }

    private static void CreateCategories()
    {
        // This follows the same clear-then-add pattern as the presets, giving one replacement per
        // reset.
        Categories.Clear();
        var replacement = new TextReplacement();
        replacement.Pattern = EncodedStringTable.LookupString(-2032515050);
        replacement.Replacement = EncodedStringTable.LookupString(-2032514960);
        Categories.Add(replacement);
    }

    private static void CreateModules()
    {
        // Presets and categories are filled first, so they are already in place when the modules
        // below are constructed and compiled.
        CreateDefaultPresets();
        CreateCategories();
        // Each module is stored through its setter and then added via its getter, so the field and
        // the list entry are the same instance.
        SetWorkspace(new LayerSettingsView());
        Modules.Add(GetWorkspace());
        SetCanvas(new ViewportControl());
        Modules.Add(GetCanvas());
        SetSelection(new AntiAliasPanel());
        Modules.Add(GetSelection());
        SetCollision(new StatusPanel());
        Modules.Add(GetCollision());
        SetMaterials(new ParameterPanel());
        Modules.Add(GetMaterials());
        SetCamera(new PartMoveTool());
        Modules.Add(GetCamera());
        SetLighting(new SceneTool());
        Modules.Add(GetLighting());
        SetLayers(new SceneToolPanel());
        Modules.Add(GetLayers());
        SetRendering(new ToolSettingsPage());
        Modules.Add(GetRendering());
        SetPhysics(new SceneViewTool());
        Modules.Add(GetPhysics());
        SetHistory(new SectionLoader());
        Modules.Add(GetHistory());
        SetUndoStack(new SelectionStyle());
        Modules.Add(GetUndoStack());
        SetScene(new SceneView());
        Modules.Add(GetScene());
        SetAudio(new ViewPlaneTool());
        Modules.Add(GetAudio());
        SetTools(new GradientStyle());
        Modules.Add(GetTools());
        SetClipboard(new CommandPanel());
        Modules.Add(GetClipboard());
        SetMeasurement(new ConnectorPlacement());
        Modules.Add(GetMeasurement());
        SetExporter(new PrintParametersPage());
        Modules.Add(GetExporter());

        // Compilation starts only after all 18 modules exist and are registered, in list order
        // beginning with Workspace.
        foreach (var module in Modules)
        {
            module.Compile();
            module.HasDiagnostics();
        }
    }
}
