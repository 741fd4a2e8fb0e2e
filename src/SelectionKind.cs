/// <summary>
/// Selection kinds.
/// </summary>
public enum SelectionKind
{
    None,
}
