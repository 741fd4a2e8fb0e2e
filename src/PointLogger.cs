/// <summary>
/// Sends a point's X, Y and Z as a vec3 uniform, and does nothing while the uniform location is
/// negative.
/// </summary>
internal sealed class PointLogger : ProgramFeature
{
    public PointLogger(string name) : base(name) { }

  public void LogPoint(ref Vector3 point)
  {
    if (this.UniformLocation < 0)
      return;
    IDrawCommandSink sink = AppHost.GetDrawCommandSink();
    sink.SetUniformVec3(this.UniformLocation, point.X, point.Y, point.Z);
  }
}
