/// <summary>Caller names: largest face index, total area, shared normal and face count.</summary>
internal sealed partial class FaceCluster
{
    public int LargestFaceIndex { get => slotIndex; set => slotIndex = value; }

    public float TotalArea { get => weight; set => weight = value; }

    public Vector3 Normal { get => handle; set => handle = value; }

    public int FaceCount { get => index; set => index = value; }
}
