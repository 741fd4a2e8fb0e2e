/// <summary>
/// Holds four hollowing options with starting values of resolution 100, wall thickness 1, mesh
/// reduction on and reduce-by 20. Each property carries an editor attribute whose arguments include
/// the bounds and unit shown with it, such as 100 to 400 % for resolution. The setters store any
/// value they are given without checking it.
/// </summary>
internal sealed class HollowSettings : PartSearchFilter
{
    private int resolution = 100;
    private float wallThickness = 1f;
    private bool reduceMesh = true;
    private int reduceBy = 20;

    [IntegerRangeParameter("Resolution", null, 100, 400, 1, "%", true)]
    public int Resolution
    {
        get
        {
            return this.resolution;
        }
        set
        {
            this.resolution = value;
        }
    }

    [BoundedFloatProperty("WallThickness", null, 0.05f, 50f, 0.1f, "mm")]
    public float WallThickness
    {
        get
        {
            return this.wallThickness;
        }
        set
        {
            this.wallThickness = value;
        }
    }

    [BoolPropertyEditor("ReduceMesh", "ReduceHollowedMeshDesc")]
    public bool ReduceMesh
    {
        get
        {
            return this.reduceMesh;
        }
        set
        {
            this.reduceMesh = value;
        }
    }

    [IntegerRangeParameter("ReduceBy", null, 0, 100, 1, "%", false)]
    public int ReduceBy
    {
        get
        {
            return this.reduceBy;
        }
        set
        {
            this.reduceBy = value;
        }
    }
}
