/// <summary>
/// SettingsEditor under the names the file workflow calls it by (SettingsEditor.ShowEditor, AppHost.ActiveSettingsEditor().ApplySettings).
/// </summary>
internal sealed partial class SettingsEditor
{
    /// <summary>The chosen settings of the editor ShowEditor last opened (ApplySettings).</summary>
    public FCore.pelleria.FSubSettings abbx() => ApplySettings();
}
