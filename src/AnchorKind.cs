/// <summary>
/// How a support end sits on its anchor point. New values go at the end: the numbers are written to files.
/// </summary>
public enum AnchorKind
{
    None,
    AgainstMethodStart,
    NoHole,
    Normal,
    SPHERE
}
