/// <summary>
/// Which holes the hole detection looks for; the dialog's combo gives the value (0-2).
/// </summary>
public enum HoleDetectionMode
{
    Selected,
    Nearby,
    All,
}
