internal sealed partial class TextShapeOptions : PartBase
{

    /// <summary>
    /// No initializer sets this, so placement starts at the enum's default value.
    /// </summary>
    private FCore.fui.ToolsUI.ScaleSimple.TextShape placement;

    /// <summary>
    /// Mirror and autoPlace have no initializers, so both start false.
    /// </summary>
    private bool mirror;

    private bool autoPlace;

    [PropertyValueConverter("Text", null)]
    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    /// <summary>
    /// The setter stores any value as given and does not clamp it to the attribute's 0.1 and 50
    /// arguments.
    /// </summary>
    [FloatSetting("Height", null, 0.1f, 50f, 0.1f, "mm")]
    public float Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    /// <summary>
    /// Like Height, this setter does not clamp, and the default of 1 lies between the attribute's
    /// 0.5 and 5.
    /// </summary>
    [FloatSetting("Depth", null, 0.5f, 5f, 0.1f, "mm")]
    public float Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }

    /// <summary>
    /// The attribute's lower argument is 0, unlike Height and Depth, and the default spacing is 1.
    /// </summary>
    [FloatSetting("Spacing", null, 0f, 5f, 0.1f, "mm")]
    public float Spacing
    {
        get
        {
            return spacing;
        }
        set{this.spacing=value;}
    }

    [PropertyValueConverter("FontFamily", null)]
    public string FontFamily
    {
        get{return fontFamily;}
        set{this.fontFamily=value;}}

    [Choice("Placement", null, typeof(FCore.fui.ToolsUI.ScaleSimple.TextShape), false)]
    public FCore.fui.ToolsUI.ScaleSimple.TextShape Placement
    {
        get
        {
            return placement;
        }
        set
        {
            placement = value;
        }
    }

    [PartOnly("Mirror", null)]
    public bool Mirror
    {
        get
        {
            return mirror;
        }
        set
        {
            mirror = value;
        }
    }

    [Point("Point 2", null)]
    public Vector3 Point2Primary
    {
        get{return point2Primary;}
        set{this.point2Primary=value;}}

    [Point("Point 2", null)]
    public Vector3 Point2Secondary
    {
        get
        {
            return point2Secondary;
        }
        set
        {
            point2Secondary = value;
        }
    }

    [Point("Normal 1", null)]
    public Vector3 Normal1
    {
        get{return normal1;}
        set{this.normal1=value;}}

    [Point("Normal 2", null)]
    public Vector3 Normal2
    {
        get{return normal2;}
        set{this.normal2=value;}
    }

    [PartOnly("AutoPlace", null)]
    public bool AutoPlace
    {
        get{return autoPlace;}
        set{this.autoPlace=value;}}

    /// <summary>
    /// Each new instance looks up its default label and font family through ResourceStrings,
    /// because field initializers run on every construction.
    /// </summary>
    private string label = ResourceStrings.GetString(1582527677);

    private float height = 4f;
    private float depth = 1f;
    private float spacing = 1f;
    private string fontFamily = ResourceStrings.GetString(1582505178);
    /// <summary>
    /// The second point defaults to Vector3.Zero2 for its primary value and UnitX for its secondary
    /// value, and both normals default to UnitZ.
    /// </summary>
    private Vector3 point2Primary = Vector3.Zero2;
    private Vector3 point2Secondary = Vector3.UnitX;
    private Vector3 normal1 = Vector3.UnitZ;
    private Vector3 normal2 = Vector3.UnitZ;

    /// <summary>
    /// Every default comes from the field initializers, which run before this empty constructor
    /// body.
    /// </summary>
    public TextShapeOptions()
    {
    }
}
