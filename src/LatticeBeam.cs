/// <summary>
/// Lattice beam held as a start point, a direction, a diameter and a cell size, used in hit tests.
/// Point tests always miss. Volume tests pass all four values to CurveMath's oriented-box check,
/// and triangle checks pass them to its capsule check.
/// </summary>
internal sealed class LatticeBeam : Visitor
{
    private float diameter;

    private Vector33 start;

    private Vector33 direction;

    private float cellSize;

    public LatticeBeam(Vector33 startLocation, Vector33 directionVector, float beamDiameter, float beamCellSize)
    {
        SetDiameter(beamDiameter);
        SetStart(startLocation);
        SetCellSize(beamCellSize);
        // Only the constructor normalizes the direction; SetDirection stores a vector as given.
        SetDirection(directionVector.Normalized());
    }

    public float GetDiameter()
    {
        return diameter;
    }

    public void SetDiameter(float value)
    {
        diameter = value;
    }

    public Vector33 GetStart()
    {
        return start;
    }

    public void SetStart(Vector33 value)
    {
        start = value;
    }

    public Vector33 GetDirection()
    {
        return direction;
    }

    public void SetDirection(Vector33 value)
    {
        direction = value;
    }

    public float GetCellSize()
    {
        return cellSize;
    }

    public void SetCellSize(float value)
    {
        cellSize = value;
    }

    public LatticeBeam CloneLatticeBeam()
    {
        return (LatticeBeam)CloneShallow();
    }

    protected Visitor CloneShallow()
    {
        // After the base copy is made, all four beam fields are set on it, so CloneLatticeBeam
        // returns a beam with the same geometry.
        LatticeBeam copy = (LatticeBeam)base.CloneShallow();
        copy.SetDiameter(GetDiameter());
        copy.SetStart(GetStart());
        copy.SetCellSize(GetCellSize());
        copy.SetDirection(GetDirection());
        return copy;
    }

    public override bool HitTest(Vector33 point)
    {
        return false;
    }

    public override bool HitTest(BoundingVolume volume)
    {
        Vector33 beamStart = GetStart();
        Vector33 beamDirection = GetDirection();
        return CurveMath.ObbIntersectsTriangles(beamStart, beamDirection, GetDiameter(), GetCellSize(), volume);
    }

    public override bool IsTriangleClear(MeshTriangle triangle)
    {
        Vector33[] vertices = triangle.Mesh.GetTriangleVertices(triangle.HitTriangleIndex);
        // A triangle counts as clear only when it does not intersect the beam's capsule; any
        // intersection returns false.
        if (CurveMath.CapsuleIntersectsTriangle(GetStart(), GetDirection(), GetDiameter(), GetCellSize(), vertices[0], vertices[1], vertices[2]))
        {
            return false;
        }

        return true;
    }
}
