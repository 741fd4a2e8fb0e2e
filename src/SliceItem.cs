/// <summary>
/// A settings record that groups a name and a visibility flag with resin, exposure, gcode and
/// advanced settings objects.
/// </summary>
internal sealed class SliceItem
{
    public bool visible { get; set; }

    public string name { get; set; }

    public ResinProfile resin { get; set; }

    public ExposureSettings print { get; set; }

    public GCodeOptions gcode { get; set; }

    public PrintConfig advanced { get; set; }
}
