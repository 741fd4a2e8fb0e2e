/// <summary>State of an interactively drawn path.</summary>
public enum PathState
{
    None = 0,
    Drawing = 1,
    Moved = 2,
    Closed = 3,
}
