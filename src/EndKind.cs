/// <summary>
/// Kind of the end of a support element: of a sprue/support node (SupportNode) and of a lattice
/// beam (NodeLine.EndKind, also named BeamKind). Stored as an int in support files, so new values
/// go at the end.
/// </summary>
public enum EndKind
{
    None,
    Base,
    Begin,
    Bottom,
    Closed,
    Cone,
    Crack,
    Cylinder,
    Doppel,
    End,
    Flat,
    Hollow,
    Joined,
    Joint,
    Junction,
    LINE_POINT_BASE,
    LINE_POINT_RADIUS,
    Middle,
    ModelTip,
    Object,
    Open,
    Prism,
    Round,
    Single,
    Sprue,
    Square,
    TerrainDeepen,
    Tip,
    Standard,
    B2P,
    Brace,
    Branch,
    Column,
    ConnectTip,
    ContactTip,
    // The pole footing's column (DIAMETER_GRADIENT_BOTTOM), the tree's foot beam (dje_zFCBO3PIS) and
    // the split scaffolding's trunk (Trunk) are second names of Main, the columns LabelLayout braces;
    // the other members keep their values.
    DIAMETER_GRADIENT_BOTTOM = Main,
    Main = ContactTip + 2,
    Pillar,
    Root,
    TipBridge,
    Trunk = Main,
    Vertical = TipBridge + 2,
    dje_zDTMJM0VC,
    dje_zFCBO3PIS = Main,
    dje_zVU9YGOQ9 = dje_zDTMJM0VC + 2
}
