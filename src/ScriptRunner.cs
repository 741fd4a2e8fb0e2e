/*
 * Compiles one shader stage through the theme manager's GL-style API. Run creates a shader of kind
 * Target, loads ScriptPath as its source, compiles it, and stores the compile status and any error
 * log. Describe turns Output into a one-line report for the stage. ResolveId looks up a uniform
 * location on the handle that Run stored, so it needs Run to have been called first.
 */
using System;

internal sealed class ScriptRunner
{
    private int handle;

    private string[] arguments;
    public ShaderStageKind Target;
    public string ScriptPath;
    /// <summary>
    /// Starts at 1, the value Run treats as a successful compile.
    /// </summary>
    public int Status = 1;
    public string Output = string.Empty;
    public ScriptRunner(ShaderStageKind target, string scriptPath, string[] args = null)
    {
        Target = target;
        SetArguments(args);
        ScriptPath = scriptPath;
    }

    public int GetHandle()
    {
        return handle;
    }

    public string[] GetArguments()
    {
        return arguments;
    }

    public void SetArguments(string[] args)
    {
        arguments = args;
    }

    public void Run()
    {
        handle = AppStartup.GetThemeManager().CreateShader(Target);

        AppStartup.GetThemeManager().ShaderSource(handle, ScriptPath);
        AppStartup.GetThemeManager().CompileShader(handle);
        AppStartup.GetThemeManager().GetShader(handle, ConfigKey.CompileStatus, out var value);
        Status = value;
        // Output is cleared on every run, so a later successful compile also clears an earlier
        // error.
        Output = string.Empty;
        // On failure, the info log is fetched and prefixed with the stage name, with one separator
        // sequence in the log replaced by the platform newline.
        if (Status != 1)
        {
            value = 0;
            AppStartup.GetThemeManager().GetShader(handle, ConfigKey.InfoLogLength, out value);
            Output = AppStartup.GetThemeManager().GetShaderInfoLog(handle);
            Output = Target.ToString() + EncodedStringTable.LookupString(-2032606266) + Output.Replace(EncodedStringTable.LookupString(-2032516999), Environment.NewLine);
        }
    }

    public string Describe()
    {
        string text = string.Empty;
        // A non-empty Output means the last compile failed, so the log goes into the report;
        // otherwise only the stage name and a fixed suffix are written.
        if (!string.IsNullOrEmpty(Output))
        {
            text = text + Target.ToString() + EncodedStringTable.LookupString(-2032606249) + Output + Environment.NewLine;
        }
        else
        {
            text = text + Target.ToString() + EncodedStringTable.LookupString(-2032606658) + Environment.NewLine;
        }

        return text;
    }

    public int ResolveId(string name)
    {
        GlApi api = AppStartup.GetThemeManager();
        int result = api.GetUniformLocation(GetHandle(), name);
        return result;
    }
}
