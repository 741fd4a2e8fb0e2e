/*
 * Builds a shader program out of source strings. Each Add call fills the //!CAMERA_UNIFORMS and
 * //!FUNCTIONS markers, prepends a version header and queues a ShaderEntry in the shared shaders
 * list. Build then compiles every queued entry against a handle from the draw sink and passes each
 * attribute name with its index. It then stores the program log, looks up locations for the names
 * given to SetExtraNames and initializes the ProgramFeature fields found by reflection. Shaders
 * and extra names must therefore be set before Build runs. Unbinding passes through a chain of
 * virtual methods that ends in UseProgram(0).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

partial class ShaderProgram
{
    public string ProgramName;
    protected int ProgramHandle;
    /// <summary>
    /// Entries stay in the order they were added, and both Build loops and GetReport walk them in
    /// that order.
    /// </summary>
    protected List<ShaderEntry> shaders;
    /// <summary>
    /// Stays null until SetExtraNames is called, and Build skips the location lookup while it is
    /// null.
    /// </summary>
    protected List<string> extraNames;
    public string ProgramLog = string.Empty;
    /// <summary>
    /// Filled by LoadUniformLocation, where a repeated name overwrites its earlier entry instead of
    /// throwing.
    /// </summary>
    public Dictionary<string, int> UniformLocations = new Dictionary<string, int>();

    public ShaderProgram(string name)
    {
        ProgramName = name;
        shaders = new List<ShaderEntry>();
    }

    protected static string GetVersionHeader()
    {
        if (AppHost.UseGL41 == true)
        {
            return "#version 410 \n";
        }

        return "#version 330 \n";
    }
    /// <summary>
    /// Feature fields are read when this runs, so ProgramFeature fields must already be assigned; a
    /// field still null adds no declaration.
    /// </summary>
    protected void AddVertexShader(string source, string[] attributeNames)
    {
        source = InsertCameraUniforms(source);
        source = InsertFunctions(source);
        source = PrependVersionHeader(source);
        // Build later passes each attribute name with its array index, so the order of
        // attributeNames sets the indices.
        ShaderEntry entry = new ShaderEntry(ShaderType.VertexShader, source, attributeNames);
        shaders.Add(entry);
    }
    /// <summary>The vertex shader and its attribute names, under the name the programs use.</summary>
    protected void SetVertexShader(string source, string[] attributeNames) => AddVertexShader(source, attributeNames);

    /// <summary>The fragment shader, under the name the programs use.</summary>
    protected void SetFragmentShader(string source) => AddFragmentShader(source);

    protected void LoadShader(string source, string[] attributeNames) => AddVertexShader(source, attributeNames);

    /// <summary>
    /// Despite its name, this only queues a fragment shader; it does no setup.
    /// </summary>
    protected void Initialize(string source) => AddFragmentShader(source);

    protected void AddGeometryShader(string source)
    {
        source = InsertCameraUniforms(source);
        source = InsertFunctions(source);
        source = PrependVersionHeader(source);
        // Geometry and fragment entries carry null attribute names, so Build skips the per-index
        // calls for them.
        shaders.Add(new ShaderEntry(ShaderType.GeometryShader, source, null));
    }
    protected void AddFragmentShader(string source)
    {
        source = InsertCameraUniforms(source);
        source = InsertFunctions(source);
        source = PrependVersionHeader(source);
        shaders.Add(new ShaderEntry(ShaderType.FragmentShader, source, null));
    }
    protected void SetExtraNames(string[] names)
    {
        // Copies the names into a new list, so later changes to the caller's array have no effect;
        // a null array throws here.
        extraNames = names.ToList();
    }
    protected string PrependVersionHeader(string source)
    {
        // The version line is written first, so it is the first line of the final source.
        string header =
        GetVersionHeader() + Environment.NewLine +
        "// (c) Example Studio" + Environment.NewLine +
        "// OpenGL version: 3.3" + Environment.NewLine;
        string body = source;
        string result = header + body;
        return result;
    }
    public void Build()
    {
        ShaderEntry entry;
        // The handle from GetState is used by every later draw-sink call on this program,
        // including BindProgram and LoadUniformLocation.
        ProgramHandle = AppHost.GetDrawSink().GetState();
        foreach (ShaderEntry shader in shaders)
        {
            entry = shader;

            // Each entry is compiled before its handle is passed on; with attribute names
            // {"pos","uv"}, DrawLabel gets 0 with "pos" and 1 with "uv".
            entry.Compile();
            AppHost.GetDrawSink().SetOffset(ProgramHandle, entry.GetHandle());
            if (entry.GetAttributeNames() != null)
            {
                for (int id = 0; id < entry.GetAttributeNames().Length; id++)
                {
                    AppHost.GetDrawSink().DrawLabel(ProgramHandle, id, entry.GetAttributeNames()[id]);
                }
            }
        }
        // Runs once, after the first loop has handled every entry.
        AppHost.GetDrawSink().SetLineWidth(ProgramHandle);



        // The second pass only starts after SetLineWidth, and it visits the same entries again.
        foreach (ShaderEntry shader in shaders)
        {
            AppHost.GetDrawSink().SetPolygonOffset(ProgramHandle, shader.GetHandle());
            AppHost.GetDrawSink().SetPolygonMode(shader.GetHandle());
        }

        ProgramLog = AppHost.GetDrawSink().GetString(ProgramHandle);

        // An empty log stays empty, so HasCompileLog and GetReport treat the program as having no
        // output.
        if (string.IsNullOrEmpty(ProgramLog) == false)
        {
            ProgramLog = "Shader output:\n" + ProgramLog.Replace("\n",Environment.NewLine);
        }

        if (extraNames != null)
        {
            foreach (var item in extraNames)
            {
                LoadUniformLocation(item);
            }
        }

        // Runs last, after every compile step and location lookup has finished.
        InitializeFeatures();
    }
    private List<ProgramFeature> GetProgramFeatures()
    {
        List<ProgramFeature> results = new List<ProgramFeature>();

        // Only public fields are seen. A field matches only when the base type of its type is
        // ProgramFeature itself, so a field declared as ProgramFeature or as a deeper subclass is
        // skipped.
        FieldInfo[] infos = GetType().GetFields();
        foreach (FieldInfo info in infos)
        {
            if(info.FieldType.BaseType != null && info.FieldType.BaseType.Equals(typeof(ProgramFeature)))
            {
                object val = info.GetValue(this);
                if(val != null)
                {
                    results.Add((ProgramFeature)val);
                }
            }
        }
        return results;
    }

    private void InitializeFeatures()
    {
        List<ProgramFeature> uniforms = GetProgramFeatures();
        foreach (ProgramFeature item in uniforms)
        {
            item.Initialize(ProgramHandle);
        }
    }
    private string InsertCameraUniforms(string source)
    {
        if (source.Contains("//!CAMERA_UNIFORMS") == false)
        {
            return source;
        }
        string results = string.Empty;

        List<ProgramFeature> list = GetProgramFeatures();
        foreach (ProgramFeature item in list)
        {
            // The match is a plain substring test, so a feature name that appears inside another
            // identifier also pulls in its declaration.
            if (source.Contains(item.Name) == true)
            {
               results += item.GetDeclaration();
            }
        }
        // Every occurrence of the marker is replaced, and the marker becomes empty text when no
        // feature matches.
        return source.Replace("//!CAMERA_UNIFORMS", results);
    }
    private string InsertFunctions(string source)
    {
        if (source.Contains("//!FUNCTIONS") == false)
        {
            return source;
        }
        // Only prepend functions that the shader actually references.
        string results = string.Empty;

        foreach (TextPair item in Graphics2.ShaderFunctions)
        {
            if (source.Contains(item.Key) == true)
            {
                // Matched functions follow the order of Graphics2.ShaderFunctions, and each one is
                // followed by a blank line.
                results += item.Value + Environment.NewLine + Environment.NewLine;
            }
        }
        return source.Replace("//!FUNCTIONS", results);
    }

    /// <summary>
    /// Returns true when either the program log or the CompileLog of any entry is non-empty.
    /// </summary>
    public bool HasCompileLog()
    {
        if (string.IsNullOrEmpty(ProgramLog) == false)
        {
            return true;
        }
        foreach (ShaderEntry item in shaders)
        {
            if(string.IsNullOrEmpty(item.CompileLog) == false)
            {
                return true;
            }
        }
        return false;
    }
    public string GetReport()
    {
        string result = "Shader: " + ProgramName + " ";
        // Pads the title with dashes to 100 characters: "Shader: Sky " has 12, so 88 dashes
        // follow, and a title of 100 or more characters gets none.
        int num = result.Length;
        while (num < 100)
        {
            result += "-";
            num++;
        }
        result += Environment.NewLine;

        foreach (ShaderEntry item in shaders)
        {
            result += item.GetReport();
        }
        if (string.IsNullOrEmpty(ProgramLog) == false)
        {
            // ProgramLog already starts with the "Shader output:" heading that Build added.
            result += "Transfer shader output:\n" + ProgramLog + Environment.NewLine;
        }
        else
        {
            result += "No transfer shader output.\n" + Environment.NewLine;
        }
        result += Environment.NewLine;

        return result;
    }

    public void PrintReport()
    {
        DebugDrawing.LogDebugMessage(GetReport());
    }
    public void BindProgram()
    {
        AppHost.GetDrawSink().UseProgram(ProgramHandle);
    }
    // The unbind step under the names the programs override, each program one of them; a base
    // call goes down the chain to the last one, which unbinds.
    public virtual void UnbindProgram()
    {
        CheckAntiAliasing();
    }
    public virtual void CheckAntiAliasing()
    {
        OnEnter();
    }
    public virtual void OnEnter()
    {
        RefreshAntiAliasing();
    }
    public virtual void RefreshAntiAliasing()
    {
        RefreshView();
    }
    public virtual void RefreshView()
    {
        ResetPhase();
    }
    public virtual void ResetPhase()
    {
        ResetScale();
    }
    public virtual void ResetScale()
    {
        ResetState();
    }
    public virtual void ResetState()
    {
        // This is the only link in the chain that calls the sink, so an override that skips its
        // base call never reaches it.
        AppHost.GetDrawSink().UseProgram(0);
    }
    public void DeleteProgram()
    {
        // Passes the handle to SetCullMode and leaves ProgramHandle unchanged.
        AppHost.GetDrawSink().SetCullMode(ProgramHandle);
    }
    public void LoadUniformLocation(string name)
    {
        // Whatever the sink returns is stored, with no check for a name the program lacks.
        int res = AppHost.GetDrawSink().GetLocationIndex(ProgramHandle, name);
        UniformLocations[name] = res;
    }
}

/// <summary>
/// Holds three fixed GLSL text fragments as static readonly fields.
/// </summary>
sealed class ShaderStrings
{
    public static readonly string LiteralFirst = "#version 330 core";
    public static readonly string LiteralSecond = "gl_Position";
    public static readonly string LiteralThird = "fragColor";
}
