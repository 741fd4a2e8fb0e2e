/// <summary>
/// Holds a profile with first and last layer numbers and a layer count, stored as given without
/// cross-checks.
/// </summary>
internal sealed class LayerInfo : ObjectBase
{
    public InverseRay Profile;

    public int FirstLayer;

    public int LastLayer;

    public int LayerCount;

    public LayerInfo(int firstLayer, int lastLayer, int layerCount, InverseRay profile)
    {
        Profile = profile;
        FirstLayer = firstLayer;
        LastLayer = lastLayer;
        LayerCount = layerCount;
    }
}
