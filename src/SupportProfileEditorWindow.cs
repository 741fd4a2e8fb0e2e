using System.Windows.Forms;
using FCore.pelleria;

/// <summary>
/// Dialog that edits a support profile's values (opened from the machine view's profile list).
/// </summary>
internal sealed class SupportProfileEditorWindow
{
    private readonly object dialogArgs;
    private readonly SupportProfile profile;

    public SupportProfileEditorWindow(object dialogArgs, SupportProfile profile)
    {
        this.dialogArgs = dialogArgs;
        this.profile = profile;
    }

    public SupportProfile GetProfile()
    {
        return profile;
    }

    public DialogResult ShowDialog()
    {
        using (SupportSettingsEditorForm form = new SupportSettingsEditorForm(profile == null ? string.Empty : profile.GetDisplayName(), profile))
        {
            return form.ShowDialog();
        }
    }
}
