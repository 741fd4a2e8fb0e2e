/// <summary>
/// One shader stage of a ShaderProgram: its stage, GLSL source and vertex attribute names. Compile creates and
/// compiles the GL shader (through ScriptRunner, which does that for a stage and source); CompileLog holds the
/// compiler's log when compiling failed and is empty after a successful compile.
/// </summary>
internal sealed class ShaderEntry
{
    private readonly ScriptRunner runner;

    public ShaderEntry(ShaderType stage, string source, string[] attributeNames)
    {
        runner = new ScriptRunner(stage, source, attributeNames);
    }

    public ShaderType GetStage()
    {
        return runner.Target;
    }

    public string GetSource()
    {
        return runner.ScriptPath;
    }

    /// <summary>Attribute names bound to locations 0, 1 ... before linking; null for stages without attributes.</summary>
    public string[] GetAttributeNames()
    {
        return runner.GetArguments();
    }

    /// <summary>The GL shader object (0 before Compile).</summary>
    public int GetHandle()
    {
        return runner.GetHandle();
    }

    /// <summary>Creates the GL shader, sets its source and compiles it.</summary>
    public void Compile()
    {
        runner.Run();
    }

    public bool IsCompiled()
    {
        return runner.Status == 1;
    }

    /// <summary>The compile log, with the stage name in front; empty when the stage compiled.</summary>
    public string CompileLog
    {
        get { return runner.Output; }
    }

    /// <summary>One report line for the stage: its log, or that it compiled.</summary>
    public string GetReport()
    {
        return runner.Describe();
    }
}
