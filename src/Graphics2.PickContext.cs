/// <summary>
/// The pick program the AppHost-layer drawers use. Graphics2 holds no pick program of its own, so
/// these return the one ServiceRegistry builds (its collision/pick shader).
/// </summary>
internal static partial class Graphics2
{
    public static StatusPanel GetPickContext() => ServiceRegistry.GetCollision();

    public static StatusPanel GetDrawContext() => ServiceRegistry.GetCollision();

    public static StatusPanel GetPickingShader() => ServiceRegistry.GetCollision();
}
