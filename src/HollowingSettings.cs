/// <summary>
/// Holds four hollowing options as field-backed properties, each tagged with an attribute carrying
/// a label key plus numbers and a unit or a description key. Getters and setters only read and
/// write their fields, so no range given in an attribute is checked here.
/// </summary>
internal sealed class HollowingSettings : PartBase
{
    /// <summary>
    /// Starts at 100, the first number in its attribute.
    /// </summary>
    private int resolution = 100;

    private float wallThickness = 1f;

    private bool reduceMesh = true;

    private int reduceBy = 20;

    [RangedIntegerField("Resolution", null, 100, 400, 1, "%", true)]
    public int Resolution
    {
        get
        {
            return resolution;
        }
        set
        {
            resolution = value;
        }
    }

    [FloatSetting("WallThickness", null, 0.05f, 50f, 0.1f, "mm")]
    public float WallThickness
    {
        get
        {
            return wallThickness;
        }
        set
        {
            wallThickness = value;
        }
    }

    [PartOnly("ReduceMesh", "ReduceHollowedMeshDesc")]
    public bool ReduceMesh
    {
        get
        {
            return reduceMesh;
        }
        set
        {
            reduceMesh = value;
        }
    }

    [RangedIntegerField("ReduceBy", null, 0, 100, 1, "%", false)]
    public int ReduceBy
    {
        get
        {
            return reduceBy;
        }
        set
        {
            reduceBy = value;
        }
    }
}
