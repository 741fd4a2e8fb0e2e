public partial class SceneEntity
{
    /// <summary>The message slot of the hole detection of the orientation pages.</summary>
    public static readonly SceneEntity HoleDetection = new SceneEntity(nameof(HoleDetection), default(Vector3));
}
