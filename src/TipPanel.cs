/// <summary>
/// Holds a visibility flag and seven tip-related setting objects; each property's getter and setter
/// read and write one private field directly, with no checks or side effects, so any value (null
/// included) is stored as given and no call order is needed.
/// </summary>
internal sealed class TipPanel
{
    /// <summary>
    /// Starts false until set; nothing in this class reads it, so it does not affect the other
    /// settings.
    /// </summary>
    private bool isVisible;

    private TouchShape touchTipShape;

    private NumericParameterSettings touchTipDiameter;

    private RangedValueSettings tipTouchDepth;

    private DropdownSetting tipShape;

    private AnalogPointOptions tipUpDiameter;

    private TipDownSize tipDownDiameter;

    private DoubleParameter tipLength;

    /// <summary>
    /// Setting this changes only the flag; the setting fields keep their values.
    /// </summary>
    public bool visible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    /// <summary>
    /// Unset setting fields hold their type's default, so a getter can return null (for reference
    /// types) before the setter has been called.
    /// </summary>
    public TouchShape supporttouchtipshape
    {
        get
        {
            return touchTipShape;
        }
        set
        {
            touchTipShape = value;
        }
    }

    public NumericParameterSettings supporttouchtipdiameter
    {
        get
        {
            return touchTipDiameter;
        }
        set
        {
            touchTipDiameter = value;
        }
    }

    public RangedValueSettings supporttiptouchdepth
    {
        get
        {
            return tipTouchDepth;
        }
        set
        {
            tipTouchDepth = value;
        }
    }

    public DropdownSetting supporttipshape
    {
        get
        {
            return tipShape;
        }
        set
        {
            tipShape = value;
        }
    }

    public AnalogPointOptions supporttipupdiameter
    {
        get
        {
            return tipUpDiameter;
        }
        set
        {
            tipUpDiameter = value;
        }
    }

    public TipDownSize supporttipdowndiameter
    {
        get
        {
            return tipDownDiameter;
        }
        set
        {
            tipDownDiameter = value;
        }
    }

    /// <summary>
    /// Like the other setter properties, this setter replaces the field without validation or
    /// change notification.
    /// </summary>
    public DoubleParameter supporttiplength
    {
        get
        {
            return tipLength;
        }
        set
        {
            tipLength = value;
        }
    }
}
