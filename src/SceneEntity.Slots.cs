/// <summary>
/// The fixed message slots of the scene check (SceneState's print checks): each kind of warning
/// has one entity, so the application timer replaces the message of a slot instead of adding another.
/// </summary>
public partial class SceneEntity
{
    public static readonly SceneEntity BelowPlatform = new SceneEntity(nameof(BelowPlatform), default(Vector3));

    public static readonly SceneEntity OutsidePlatform = new SceneEntity(nameof(OutsidePlatform), default(Vector3));

    public static readonly SceneEntity SupportIssues = new SceneEntity(nameof(SupportIssues), default(Vector3));

    public static readonly SceneEntity ExtraIssues = new SceneEntity(nameof(ExtraIssues), default(Vector3));

    public static readonly SceneEntity FloatingParts = new SceneEntity(nameof(FloatingParts), default(Vector3));

    public static readonly SceneEntity BrokenModels = new SceneEntity(nameof(BrokenModels), default(Vector3));

    public static readonly SceneEntity OverlayWarnings = new SceneEntity(nameof(OverlayWarnings), default(Vector3));

    public static readonly SceneEntity Preview = new SceneEntity(nameof(Preview), default(Vector3));
}
