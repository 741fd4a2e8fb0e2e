/// <summary>
/// Mouse cursor shape of a 3D view; Custom means a cursor built from an image.
/// </summary>
public enum CursorShape
{
    Default,
    Arrow,
    Hand,
    Pan,
    Move,
    Rotate,
    ZoomIn,
    ZoomOut,
    Wait,
    Creation,
    Custom
}
