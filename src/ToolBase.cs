/// <summary>
/// A named draw program (shader) of the 3D view: its compile options (a name with the values it
/// may take), the option source/description line, and the model transform given before drawing.
/// Each program reacts to being made current in one overridable hook; Apply runs the hooks.
/// The subclasses use their own names for the three setters, kept here as aliases.
/// </summary>
internal abstract partial class ToolBase : ShaderProgram
{
    private static ToolBase current;
    private readonly Dictionary<string, string[]> options = new Dictionary<string, string[]>(StringComparer.Ordinal);
    private readonly List<string> lines = new List<string>();
    private Matrix42 transform;
    private bool hasTransform;

    protected ToolBase(string name) : base(name)
    {
        Name = name;
    }

    public string Name { get; }

    public static ToolBase GetCurrent() => current;

    public IReadOnlyDictionary<string, string[]> GetOptions() => options;

    public IReadOnlyList<string> GetLines() => lines;

    public Matrix42 GetTransform() => transform;

    public bool HasTransform() => hasTransform;

    /// <summary>The vertex shader source and its attribute names (bound to locations 0, 1, ... in order).</summary>
    protected void DefineVertexShader(string option, string[] values)
    {
        options[option] = values ?? new string[0];
        AddVertexShader(option, values);
    }

    /// <summary>The fragment shader source.</summary>
    protected void DefineFragmentShader(string line)
    {
        lines.Add(line ?? string.Empty);
        AddFragmentShader(line);
    }

    /// <summary>Sets the model transform used by the next draw.</summary>
    protected void SetModelTransform(ref Matrix42 matrix)
    {
        transform = matrix;
        hasTransform = true;
    }

    protected void AddOptions(string option, string[] values) => DefineVertexShader(option, values);
    protected void RegisterAttributes(string option, string[] values) => DefineVertexShader(option, values);
    protected void SetOptions(string option, string[] values) => DefineVertexShader(option, values);
    protected void AddAttributes(string option, string[] values) => DefineVertexShader(option, values);
    protected void AddParameter(string option, string[] values) => DefineVertexShader(option, values);
    protected void RegisterMenu(string option, string[] values) => DefineVertexShader(option, values);
    protected void SetKeywords(string option, string[] values) => DefineVertexShader(option, values);

    protected void SetDescription(string line) => DefineFragmentShader(line);
    protected void SetTitle(string line) => DefineFragmentShader(line);
    protected void AddOutput(string line) => DefineFragmentShader(line);
    protected void SetDefaultParameter(string line) => DefineFragmentShader(line);
    protected void SetSelectedOption(string line) => DefineFragmentShader(line);
    protected void RegisterSource(string line) => DefineFragmentShader(line);
    protected void SetHelpText(string line) => DefineFragmentShader(line);

    protected void SetMatrix(ref Matrix42 matrix) => SetModelTransform(ref matrix);
    protected void SetTransform(ref Matrix42 matrix) => SetModelTransform(ref matrix);
    protected void ApplyMatrix(ref Matrix42 matrix) => SetModelTransform(ref matrix);
    protected void SubmitMatrix(ref Matrix42 matrix) => SetModelTransform(ref matrix);
    protected void ApplyPlacement(ref Matrix42 matrix) => SetModelTransform(ref matrix);
    protected void ApplyTransform(ref Matrix42 matrix) => SetModelTransform(ref matrix);

    /// <summary>Makes this program current and runs its hook.</summary>
    public void Apply()
    {
        current = this;
        OnActivated();
        OnLoad();
        ResetState();
        ResetScale();
        Initialize();
        OnRefresh();
        Reset();
        ReleaseHandles();
        RefreshDisplay();
        Refresh();
    }

    public virtual void OnActivated() { }
    public virtual void OnLoad() { }
    public virtual void ResetState() { }
    public virtual void ResetScale() { }
    public virtual void Initialize() { }
    public virtual void OnRefresh() { }
    public virtual void Reset() { }
    public virtual void ReleaseHandles() { }
    public virtual void RefreshDisplay() { }
    public virtual void Refresh() { }
}
