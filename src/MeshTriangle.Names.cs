/// <summary>Caller names for the index of the hit triangle in its mesh.</summary>
public partial struct MeshTriangle
{
    public int HitTriangleIndex => triangleIndex;

    public int FaceIndex => triangleIndex;

    public int Index => triangleIndex;
}
