/// <summary>
/// Kind of a scene object (model, part, support, slice data ...).
/// </summary>
public enum ItemKind3
{
    Default,
    /// <summary>A loaded model: Default's other name (parts are made with Default; StlKind.Model and default(ItemKind3) read it as the model kind).</summary>
    Model = Default,
    Part = 2,
    Group,
    Assembly,
    Support,
    Raft,
    Base,
    Positive,
    Reference,
    Svg,
    Slc,
    Cli,
    Slices,
    SliceCurves,
    Contours,
    Layers,
    Layer5,
    Label,
    Drain,
    Fixture,
    Solid,
    Standard,
    Imported,
    FirstFloor,
    Top1,
    RootObject,
    FSlcFileDisplay,
    rw,
    dje_zRBNBF9Q58S1ZZU7WVPJE037G12B4_ejd,
}
