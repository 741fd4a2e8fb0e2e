/// <summary>Caller names: largest face index, total area, shared normal and face count.</summary>
internal sealed partial class FaceCluster
{
    public int yru { get => slotIndex; set => slotIndex = value; }

    public float yrv { get => weight; set => weight = value; }

    public Vector3 yrw { get => handle; set => handle = value; }

    public int yrx { get => index; set => index = value; }
}
