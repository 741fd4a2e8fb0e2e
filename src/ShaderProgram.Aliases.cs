/// <summary>Names the view-module registry (ServiceRegistry) uses for the program steps.</summary>
partial class ShaderProgram
{
    public void Compile() => Build();

    public bool HasDiagnostics() => HasCompileLog();

    public void Delete() => DeleteProgram();
}
