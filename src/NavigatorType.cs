/// <summary>
/// Navigator drawn in the view.
/// </summary>
public enum NavigatorType
{
    None,
    ViewCube,
}
