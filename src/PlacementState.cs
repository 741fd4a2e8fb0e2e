/// <summary>
/// True while a part is being placed with the mouse.
/// </summary>
public static class PlacementState
{
    public static bool IsPlacing;
}
