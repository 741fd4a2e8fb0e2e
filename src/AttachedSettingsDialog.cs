using System.Windows.Forms;
using FCore.pelleria;

/// <summary>
/// Editor for one attached-object settings block of a support profile (support profile panel);
/// ShowEditor shows it modally and writes the edited values into the settings on OK.
/// </summary>
internal sealed class AttachedSettingsDialog
{
    private readonly object dialog;
    private readonly object node;
    private readonly SupportProfile profile;
    private readonly FAttachedObjectSettings settings;

    public AttachedSettingsDialog(object dialog, object node, SupportProfile profile, FAttachedObjectSettings settings)
    {
        this.dialog = dialog;
        this.node = node;
        this.profile = profile;
        this.settings = settings;
    }

    public DialogResult ShowEditor()
    {
        string title = settings == null ? string.Empty : settings.GetTitle();
        using (SupportSettingsEditorForm form = new SupportSettingsEditorForm(title, settings))
        {
            return form.ShowDialog();
        }
    }
}
