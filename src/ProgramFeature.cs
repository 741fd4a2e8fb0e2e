/// <summary>
/// A uniform of a ShaderProgram, found by reflection on the program's public fields: its name in
/// the shader source, its GLSL declaration, and its location once the program is linked (-1 when
/// the program does not use it).
/// </summary>
internal abstract class ProgramFeature
{
    protected ProgramFeature(string name)
    {
        Name = name;
        UniformLocation = -1;
    }

    public string Name { get; }

    public int UniformLocation { get; protected set; }

    /// <summary>The location under the names the uniform writers use.</summary>
    protected int location => UniformLocation;

    /// <summary>Looks the uniform up in the linked program.</summary>
    public void Initialize(int programHandle)
    {
        object gl = AppStartup.GetThemeManager();
        UniformLocation = gl is GlCallRecorder recorder ? recorder.GetUniformLocation(programHandle, Name) : -1;
    }

    /// <summary>GLSL type of the uniform, from the kind of feature.</summary>
    protected virtual string GetGlslType()
    {
        if (this is ValueBinding)
            return "mat4";
        if (this is PointLogger)
            return "vec3";
        return "float";
    }

    public string GetDeclaration()
    {
        return "uniform " + GetGlslType() + " " + Name + ";" + Environment.NewLine;
    }
}
