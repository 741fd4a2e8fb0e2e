internal sealed partial class FaceCluster
{
    /// <summary>
    /// Defaults to -1, outside any valid zero-based slot index.
    /// </summary>
    public int slotIndex = -1;

    public float weight;

    public Vector3 handle;

    public int index;
}
