/// <summary>Names the orientation optimizer uses on a matrix.</summary>
public partial struct Matrix4
{
    /// <summary>The scale of the matrix along its three axes (ExtractScale).</summary>
    public Vector3 abaf() => ExtractScale();
}
