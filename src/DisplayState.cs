/// <summary>
/// How supports and parts are drawn.
/// </summary>
public enum DisplayState
{
    Default,
    Normal,
    All,
    ContactsOnly,
    Lines,
    SeeThrough,
}
