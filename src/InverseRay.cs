/// <summary>
/// Ray with a normalized direction and per-axis reciprocals computed once; a zero component yields
/// an infinite reciprocal. PointAt moves distance along the unit direction.
/// </summary>
public struct InverseRay 
{
    public Vector33 Origin;
    public Vector33 Direction;
    public Vector33 InverseDirection;

    public InverseRay(Vector33 origin, Vector33 direction)
    {
        Origin = origin;
        Direction = direction.Normalized();
        InverseDirection = new Vector33(1f / Direction.X, 1f / Direction.Y, 1f / Direction.Z);
    }

    public Vector33 PointAt(float distance)
    {
        return Origin + distance * Direction;
    }
}
