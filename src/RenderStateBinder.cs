/// <summary>
/// A mat3 shader uniform (the normal matrix of the model shader): Bind sends the 3x3 matrix to the uniform's
/// location, row by row; nothing is sent while the program has no such uniform.
/// </summary>
internal sealed class RenderStateBinder : ProgramFeature
{
    public RenderStateBinder(string name)
        : base(name)
    {
    }

    public void Bind(ref Matrix3x3 matrix, bool transpose)
    {
        if (this.UniformLocation < 0)
        {
            return;
        }
        AppHost.GetDrawCommandSink().SetUniformMatrix3(this.UniformLocation, transpose,
            matrix[0, 0], matrix[0, 1], matrix[0, 2],
            matrix[1, 0], matrix[1, 1], matrix[1, 2],
            matrix[2, 0], matrix[2, 1], matrix[2, 2]);
    }
}
