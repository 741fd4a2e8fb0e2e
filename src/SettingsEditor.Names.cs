/// <summary>
/// SettingsEditor under the names the file workflow calls it by (bnu.abbw, AppHost.ajqa().abbx).
/// </summary>
internal sealed partial class SettingsEditor
{
    /// <summary>The chosen settings of the editor ShowEditor last opened (ApplySettings).</summary>
    public FCore.pelleria.FSubSettings abbx() => ApplySettings();
}
