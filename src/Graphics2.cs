/// <summary>
/// The shader programs of the AppHost-layer renderers (the twin of ServiceRegistry in the AppStartup layer):
/// one instance of each ViewportBinder program, built and compiled by ResetCaches once the GL context exists,
/// and the GLSL functions the programs include. Accessors return the program their callers draw with.
/// </summary>
internal static partial class Graphics2
{
    private static CanvasCommands canvasCommands;
    private static ScaleSettingsPage scaleSettings;
    private static ViewportController viewportController;
    private static Tessellator tessellator;
    private static SupportFormPanel supportForm;
    private static AntiAliasingPanel antiAliasing;
    private static RepairPanel repairPanel;
    private static RenderedPathNode meshShader;
    private static Renderer lineShader;

    /// <summary>Every program, in build order.</summary>
    public static List<ShaderProgram> ShaderPrograms = new List<ShaderProgram>();

    /// <summary>GLSL functions a program source pulls in where it names them (//!FUNCTIONS).</summary>
    public static List<TextPair> ShaderFunctions = new List<TextPair>();

    public static CanvasCommands GetCanvasCommands() => canvasCommands;

    public static ScaleSettingsPage GetScaleSettings() => scaleSettings;

    /// <summary>The slice-outline program (the scale-settings program: transform, colour, zoom and scale).</summary>
    public static ScaleSettingsPage GetSliceShader() => scaleSettings;

    public static ViewportController GetViewportController() => viewportController;

    public static Tessellator GetTessellator() => tessellator;

    /// <summary>The outline program (transform and size multiplier).</summary>
    public static Tessellator GetOutlineShader() => tessellator;

    /// <summary>The support-form program.</summary>
    public static SupportFormPanel Current() => supportForm;

    public static AntiAliasingPanel GetAntiAliasing() => antiAliasing;

    /// <summary>The quad program of PlaneDrawer (transform, colour, textured).</summary>
    public static RepairPanel GetQuadShader() => repairPanel;

    /// <summary>The model program (RenderedPathNode.ConfigureRenderState).</summary>
    public static RenderedPathNode GetMeshShader() => meshShader;

    /// <summary>The line program (Renderer: transform with colour and width, or transform and layer).</summary>
    public static Renderer LineShader() => lineShader;

    /// <summary>True when any program left a compile or link log.</summary>
    public static bool HasOpenGLErrors()
    {
        return ShaderPrograms.Any(program => program.HasCompileLog());
    }

    /// <summary>Deletes the programs and builds and compiles them again (after the GL context is made).</summary>
    public static void ResetCaches()
    {
        foreach (ShaderProgram program in ShaderPrograms)
        {
            program.DeleteProgram();
        }
        ShaderPrograms.Clear();
        CreateFunctions();
        canvasCommands = Add(new CanvasCommands());
        scaleSettings = Add(new ScaleSettingsPage());
        viewportController = Add(new ViewportController());
        tessellator = Add(new Tessellator());
        supportForm = Add(new SupportFormPanel());
        antiAliasing = Add(new AntiAliasingPanel());
        repairPanel = Add(new RepairPanel());
        meshShader = Add(new RenderedPathNode());
        lineShader = Add(new Renderer());
        // Built only after every program exists, as ServiceRegistry does.
        foreach (ShaderProgram program in ShaderPrograms)
        {
            program.Build();
        }
    }

    /// <summary>Leaves no program in use.</summary>
    public static void ResetShader()
    {
        AppHost.GetDrawSink().UseProgram(0);
    }

    public static void ResetShaders()
    {
        ResetShader();
    }

    private static T Add<T>(T program) where T : ShaderProgram
    {
        ShaderPrograms.Add(program);
        return program;
    }

    private static void CreateFunctions()
    {
        // The same shared GLSL the AppStartup layer's programs include (ServiceRegistry.DefaultPresets).
        ShaderFunctions.Clear();
        ShaderFunctions.Add(new TextPair { Key = EncodedStringTable.LookupString(-2032514402), Value = EncodedStringTable.LookupString(-2032514329) });
    }
}

/// <summary>
/// The member names the AppHost-layer renderers use on Graphics2's programs, each forwarding to the program's own.
/// </summary>
internal static class Graphics2ProgramExtensions
{
    public static void Apply(this ScaleSettingsPage program, Matrix4 transform, Vector4 color, float zoom, float scale)
        => program.ApplyScaleSettings(transform, color, zoom, scale);

    public static void ApplyQuadState(this RepairPanel program, Matrix4 transform, Vector4 color, bool textured)
        => program.ApplyView(transform, color, textured);

    public static void Unbind(this RepairPanel program) => program.ResetState();

    public static void Unbind(this Tessellator program) => program.OnEnter();

    public static void Begin(this Renderer program, Matrix4 transform, Vector4 color, float width)
        => program.ApplyFullState(transform, color, width);

    public static void Begin(this Renderer program, Matrix4 transform, float value)
        => program.ApplyValue(transform, value);

    public static void Apply(this RenderedPathNode program, Matrix4 view, Matrix4 model, Vector4 color, ViewStyle style, float thickness, bool isSelected, bool isHighlighted, Vector4? highlight, SliceHeader? printability)
        => program.ConfigureRenderState(view, model, color, style, thickness, isSelected, isHighlighted, highlight, printability);

    public static void End(this ShaderProgram program) => program.UnbindProgram();

    public static void Finish(this SupportFormPanel program) => program.UnbindProgram();
}
