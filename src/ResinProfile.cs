/// <summary>
/// Groups one resin's settings as a visibility flag plus parameter objects for type, density, cost,
/// units, mass unit, color, transparency and name.
/// </summary>
internal sealed class ResinProfile
{
    public bool visible { get; set; }

    public ValueDescriptor2 resintype { get; set; }

    public ParameterSnapshot resindensity { get; set; }

    public rr resincost { get; set; }

    public bcp resinunit { get; set; }

    public aqu resincostmeasure { get; set; }

    public ChoiceParameter resinmassunit { get; set; }

    public IntParameter2 color { get; set; }

    public bot is_transparent { get; set; }

    public cbb Name { get; set; }
}
