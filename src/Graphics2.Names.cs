/// <summary>Graphics2's programs under the names the renderers use.</summary>
internal static partial class Graphics2
{
    /// <summary>The line/wire program (WireMesh draws its shared meshes with it).</summary>
    public static Renderer GetRenderer() => lineShader;

    /// <summary>The shaded mesh program.</summary>
    public static RenderedPathNode Main() => meshShader;

    public static RenderedPathNode GetShapeRenderer() => meshShader;

    /// <summary>The flat-colour program (transform, colour, and the flag that adds the outside-table margin).</summary>
    public static RepairPanel GetColorShader() => repairPanel;

    public static RepairPanel GetFlatShader() => repairPanel;

    public static RepairPanel GetLineShader() => repairPanel;

    public static RepairPanel Instance() => repairPanel;

    public static RepairPanel GetInstance() => repairPanel;

    public static RepairPanel SurfaceShader() => repairPanel;
}

/// <summary>The calls the renderers make on Graphics2's programs, each forwarding to the program's own.</summary>
internal static class Graphics2NamedExtensions
{
    /// <summary>Binds the program for a model drawn in one colour with the alpha.</summary>
    public static void BeginModel(this Renderer program, Matrix4 model, Vector4 color, float alpha) => program.ApplyFullState(model, color, alpha);

    /// <summary>Binds the program for a model drawn with the alpha alone.</summary>
    public static void BeginModel(this Renderer program, Matrix4 model, float alpha) => program.ApplyValue(model, alpha);

    public static void EndModel(this Renderer program) => program.UnbindProgram();


    /// <summary>Binds the flat-colour program with the transform and colour.</summary>
    public static void Apply(this RepairPanel program, Matrix4 transform, Vector4 color, bool outsideMargin) => program.ApplyView(transform, color, outsideMargin);

    public static void Begin(this RepairPanel program, Matrix4 transform, Vector4 color, bool outsideMargin) => program.ApplyView(transform, color, outsideMargin);

    public static void UseModelShader(this RepairPanel program, Matrix4 transform, Vector4 color, bool outsideMargin) => program.ApplyView(transform, color, outsideMargin);

    public static void EndShader(this RepairPanel program) => program.UnbindProgram();
}

/// <summary>The mesh program's set-up under the names the drawers use (instance methods, so callers passing dynamic values reach them).</summary>
internal sealed partial class RenderedPathNode
{
    public void DrawMesh(Matrix4 view, Matrix4 model, Vector4 color, ViewStyle style, float thickness, bool isSelected, bool isHighlighted, Vector4? highlight, SliceHeader? printability)
        => ConfigureRenderState(view, model, color, style, thickness, isSelected, isHighlighted, highlight, printability);

    public void DrawShape(Matrix4 view, Matrix4 model, Vector4 color, ViewStyle style, float thickness, bool isSelected, bool isHighlighted, Vector4? highlight, SliceHeader? printability)
        => ConfigureRenderState(view, model, color, style, thickness, isSelected, isHighlighted, highlight, printability);
}
