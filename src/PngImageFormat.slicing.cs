/// <summary>The layer constructor the PNG job uses (index, Z, thickness, file name).</summary>
internal sealed partial class PngImageFormat
{
  public PngImageFormat(int index, float z, float thickness, string name = null) : base(index, z, thickness, name)
  {
  }
}
