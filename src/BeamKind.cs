/// <summary>
/// Kind of the end of a lattice beam (NodeLine.EndKind); stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum BeamKind
{
    Standard,
    B2P,
    Base,
    Brace,
    Branch,
    Column,
    ConnectTip,
    ContactTip,
    DIAMETER_GRADIENT_BOTTOM,
    Main,
    Middle,
    Pillar,
    Root,
    Tip,
    TipBridge,
    Trunk,
    Vertical,
    dje_zDTMJM0VC,
    dje_zFCBO3PIS,
    dje_zVU9YGOQ9
}
