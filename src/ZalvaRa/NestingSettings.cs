using FCore.pelleria;

namespace ZalvaRa;

/// <summary>
/// Settings for nesting parts on the build platform.
/// </summary>
internal sealed class NestingSettings : PartSearchFilter
{
    /// <summary>
    /// Whether custom rotation angles are used.
    /// </summary>
    private bool useCustomAngles;

    /// <summary>
    /// Whether base plates may overlap.
    /// </summary>
    private bool overlapBasePlates;

    /// <summary>
    /// The nesting origin.
    /// </summary>
    private NestOrigin origin;

    /// <summary>
    /// The part order.
    /// </summary>
    private NestingPartOrder partOrder;

    /// <summary>
    /// Whether only convex shapes are used.
    /// </summary>
    private bool convexShapesOnly;

    /// <summary>
    /// The margin.
    /// </summary>
    private float margin = 3.0f;

    /// <summary>
    /// The number of rotations to try.
    /// </summary>
    private int rotationTryCount = 5;

    /// <summary>
    /// The custom rotation angles.
    /// </summary>
    private List<float> customRotationAngles = [];

    /// <summary>
    /// Whether smart rotation angles are used.
    /// </summary>
    private bool smartRotationAngles = true;

    /// <summary>
    /// Whether parts are nested around holes in the platform.
    /// </summary>
    private bool nestAroundHolesInPlatform = true;

    /// <summary>
    /// Whether irregular shape nesting is used.
    /// </summary>
    private bool irregularShapeNesting = true;

    /// <summary>
    /// The nest areas.
    /// </summary>
    [NestedListFieldHandler("NestAreas", null)]
    public List<List<Vector2>> NestAreas { get; set; } = [];

    /// <summary>
    /// Whether parts may be placed inside other parts.
    /// </summary>
    private bool placePartInPart = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="NestingSettings" /> class.
    /// </summary>
    public NestingSettings()
    {
    }

    /// <summary>
    /// Gets or sets the margin.
    /// </summary>
    /// <value>The margin.</value>
    [BoundedFloatProperty("Margin", null, 0.1f, 1000.0f, 0.2f, "mm")]
    public float Margin
    {
        // The attribute declares a range of 0.1 to 1000 mm with 0.2 steps, but this setter stores
        // any value as given. Code that assigns it directly must keep it in that range. Default is
        // 3 mm.
        get => margin;
        set => margin = value;
    }

    /// <summary>
    /// Gets or sets whether custom angles are used.
    /// </summary>
    /// <value>The custom angles flag.</value>
    [BoolPropertyEditor("UseCustomAngles", null)]
    public bool UseCustomAngles
    {
        get => useCustomAngles;
        set => useCustomAngles = value;
    }

    /// <summary>
    /// Gets or sets the number of rotations to try.
    /// </summary>
    /// <value>The rotation count.</value>
    [IntegerRangeParameter("NrOfRotationsToTry", null, 1, 50, 1, "-")]
    public int RotationTryCount
    {
        // The attribute limits this to 1–50 in steps of 1, but the setter does not enforce that.
        // Default is 5.
        get => rotationTryCount;
        set => rotationTryCount = value;
    }

    /// <summary>
    /// Gets or sets the custom rotation angles.
    /// </summary>
    /// <value>The custom rotation angles.</value>
    [mu("CustomRotationAngles", null)]
    public List<float> CustomRotationAngles
    {
        // The getter returns the live list, so a caller that adds or removes angles changes these
        // settings directly. A null assigned here is stored as is.
        get => customRotationAngles;
        set => customRotationAngles = value;
    }

    /// <summary>
    /// Gets or sets whether smart rotation angles are used.
    /// </summary>
    /// <value>The smart rotation flag.</value>
    [BoolPropertyEditor("SmartRotationAngles", null)]
    public bool SmartRotationAngles
    {
        // Starts true, as do the platform-holes, irregular-shape and part-in-part flags. The
        // remaining flags start false.
        get => smartRotationAngles;
        set => smartRotationAngles = value;
    }

    /// <summary>
    /// Gets or sets whether base plates may overlap.
    /// </summary>
    /// <value>The overlap flag.</value>
    [BoolPropertyEditor("OverLapBasePlates", null)]
    public bool OverlapBasePlates
    {
        get => overlapBasePlates;
        set => overlapBasePlates = value;
    }

    /// <summary>
    /// Gets or sets whether parts are nested around holes in the platform.
    /// </summary>
    /// <value>The holes flag.</value>
    [BoolPropertyEditor("NestAroundHolesInPlatform", null)]
    public bool NestAroundHolesInPlatform
    {
        get => nestAroundHolesInPlatform;
        set => nestAroundHolesInPlatform = value;
    }

    /// <summary>
    /// Gets or sets whether irregular shape nesting is used.
    /// </summary>
    /// <value>The irregular shape flag.</value>
    [BoolPropertyEditor("IrregularShapeNesting", null)]
    public bool IrregularShapeNesting
    {
        get => irregularShapeNesting;
        set => irregularShapeNesting = value;
    }

    /// <summary>
    /// Gets or sets the origin.
    /// </summary>
    /// <value>The origin.</value>
    [@EnumSetting("Origin", null, typeof(NestOrigin))]
    public NestOrigin Origin
    {
        // No initializer, so this starts at the enum's zero value.
        get => origin;
        set => origin = value;
    }

    /// <summary>
    /// Gets or sets the part order.
    /// </summary>
    /// <value>The part order.</value>
    [@EnumSetting("PartOrder", null, typeof(NestingPartOrder))]
    public NestingPartOrder PartOrder
    {
        // Also starts at the enum's zero value.
        get => partOrder;
        set => partOrder = value;
    }

    /// <summary>
    /// Gets or sets whether parts may be placed inside other parts.
    /// </summary>
    /// <value>The part in part flag.</value>
    [BoolPropertyEditor("PlacePartInPart", null)]
    public bool PlacePartInPart
    {
        get => placePartInPart;
        set => placePartInPart = value;
    }


    /// <summary>
    /// Gets or sets whether only convex shapes are used.
    /// </summary>
    /// <value>The convex shapes flag.</value>
    [BoolPropertyEditor("ConvexShapesOnly", null)]
    public bool ConvexShapesOnly
    {
        get => convexShapesOnly;
        set => convexShapesOnly = value;
    }
}
