/// <summary>
/// Enables this gate only when ProfileManager reports the development platform.
/// </summary>
internal sealed class FeatureSupportCheck : ActivityGate {
    public override bool IsEnabled() {
        return ProfileManager.IsDevelopmentPlatform();
    }
}
