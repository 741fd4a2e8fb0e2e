/// <summary>
/// One step of a walk across mesh faces: where the step ends (StartPoint) and starts (EndPoint), the faces
/// on the far side of the crossed edge (NextFaces) and whether the step was possible (CanStep).
/// </summary>
public struct SearchState
{
    public Vector33 StartPoint;
    public Vector33 EndPoint;
    public int[] NextFaces;
    public bool CanStep;
}
