/// <summary>
/// Groups a named printer profile's resin, exposure, gcode and advanced settings objects with a
/// visibility flag. Each property returns or replaces the stored reference as it stands, with no
/// null check, so changes made through a getter change the profile's own object.
/// </summary>
internal sealed class PrinterProfile
{
	private bool isVisible;
	private string profileName;
	private ResinProfile resinProfile;
	private ExposureSettings printSettings;
	private GcodeSections gcodeSections;
	private AdvancedSettings advancedSettings;
	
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
	public string Name
	{
		get
		{
			return profileName;
		}
		set
		{
			profileName = value;
		}
	}
	public ResinProfile resin
	{
		get
		{
			return resinProfile;
		}
		set
		{
			resinProfile = value;
		}
	}
	public ExposureSettings print
	{
		get
		{
			return printSettings;
		}
		set
		{
			printSettings = value;
		}
	}
	public GcodeSections gcode
	{
		get
		{
			return gcodeSections;
		}
		set
		{
			gcodeSections = value;
		}
	}
	public AdvancedSettings advanced
	{
		get
		{
			return advancedSettings;
		}
		set
		{
			advancedSettings = value;
		}
	}
}
