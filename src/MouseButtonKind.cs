/// <summary>
/// Mouse button of a view event. ButtonLeft and ButtonRight are the same buttons as Left and Right.
/// </summary>
public enum MouseButtonKind
{
    None,
    Left,
    Right,
    Middle,
    ButtonLeft = Left,
    ButtonRight = Right
}
