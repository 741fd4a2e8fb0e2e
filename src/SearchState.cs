/// <summary>
/// One step of a walk across mesh faces: where the step ends (ahkf) and starts (ahkg), the faces
/// on the far side of the crossed edge (ahkj) and whether the step was possible (ahkk).
/// </summary>
public struct SearchState
{
    public Vector33 StartPoint;
    public Vector33 EndPoint;
    public int[] NextFaces;
    public bool CanStep;
}
