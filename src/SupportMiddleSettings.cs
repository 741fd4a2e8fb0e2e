/// <summary>
/// Groups a visibility flag with the setting objects for a support's middle section and its small
/// pillar: shape, two diameters, maximum connect angle, pillar shape and diameter, and upper and
/// lower contact depths. Each property simply reads or writes its own field.
/// </summary>
internal sealed class SupportMiddleSettings
{
	private bool isVisible;

	/// <summary>
	/// The reference fields start as null until something assigns them, so readers get null for any
	/// setting left unset.
	/// </summary>
	private MiddleShapeSettings middleShape;

	private NumericParameter3 middleDiameter;

	/// <summary>
	/// A separate field of a different type from middleDiameter; setting one does not change the
	/// other.
	/// </summary>
	private ParameterItem middleDiameter2;

	private MiddleMaxConnectAngleSettings middleMaxConnectAngle;

	private SmallPillarShapeSettings smallPillarShape;

	private SmallPillarDiameterSettings smallPillarDiameter;

	private ActuatorSpec smallPillarUpperContactDepth;

	private SmallPillarLowerContactDepthSettings smallPillarLowerContactDepth;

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

	public MiddleShapeSettings supportmiddleshape
	{
		get
		{
			return middleShape;
		}
		set
		{
			middleShape = value;
		}
	}

	public NumericParameter3 supportmiddlediameter
	{
		get
		{
			return middleDiameter;
		}
		set
		{
			middleDiameter = value;
		}
	}

	public ParameterItem supportmiddlediameter2
	{
		get
		{
			return middleDiameter2;
		}
		set
		{
			middleDiameter2 = value;
		}
	}

	public MiddleMaxConnectAngleSettings supportmiddlemaxconnectangle
	{
		get
		{
			return middleMaxConnectAngle;
		}
		set
		{
			middleMaxConnectAngle = value;
		}
	}

	public SmallPillarShapeSettings supportmiddlesmallpillarshape
	{
		get
		{
			return smallPillarShape;
		}
		set
		{
			smallPillarShape = value;
		}
	}

	public SmallPillarDiameterSettings supportmiddlesmallpillardiameter
	{
		get
		{
			return smallPillarDiameter;
		}
		set
		{
			smallPillarDiameter = value;
		}
	}

	public ActuatorSpec supportmiddlesmallpillaruppercontactdepth
	{
		get
		{
			return smallPillarUpperContactDepth;
		}
		set
		{
			smallPillarUpperContactDepth = value;
		}
	}

	public SmallPillarLowerContactDepthSettings supportmiddlesmallpillarlowercontactdepth
	{
		get
		{
			return smallPillarLowerContactDepth;
		}
		set
		{
			smallPillarLowerContactDepth = value;
		}
	}
}
