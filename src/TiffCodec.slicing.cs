/// <summary>The layer constructor the TIFF job uses (index, Z, thickness, file name).</summary>
internal sealed partial class TiffCodec
{
    public TiffCodec(int index, float z, float thickness, string name = null) : base(index, z, thickness, name)
    {
    }
}
