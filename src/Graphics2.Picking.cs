/// <summary>The pick program under the name the linked copies draw their pick pass with.</summary>
internal static partial class Graphics2
{
    public static StatusPanel Picking() => ServiceRegistry.GetCollision();
}
