using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A small modal question on import: the title, the message, and three answers - scale this
/// part, scale this and every later part, or do not scale (and do not ask again). Closing the
/// dialog gives no answer. After ShowModal, GetChoice tells what was chosen.
/// </summary>
internal sealed class MessageDialog : Form
{
    private ConflictChoice choice = ConflictChoice.None;

    public MessageDialog(string title, string message)
    {
        Text = title ?? string.Empty;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new Size(420, 140);

        Label label = new Label { Text = message ?? string.Empty, Location = new Point(12, 12), Size = new Size(396, 76) };
        Button scale = new Button { Text = "Scale", Location = new Point(12, 100), Width = 120 };
        Button scaleAll = new Button { Text = "Scale all", Location = new Point(150, 100), Width = 120 };
        Button keep = new Button { Text = "Don't scale", Location = new Point(288, 100), Width = 120 };
        scale.Click += (sender, e) => Answer(ConflictChoice.Scale);
        scaleAll.Click += (sender, e) => Answer(ConflictChoice.ScaleAll);
        keep.Click += (sender, e) => Answer(ConflictChoice.KeepSize);
        Controls.Add(label);
        Controls.Add(scale);
        Controls.Add(scaleAll);
        Controls.Add(keep);
        AcceptButton = scale;
    }

    private void Answer(ConflictChoice value)
    {
        choice = value;
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>Shows the dialog and waits until it is closed.</summary>
    public void ShowModal()
    {
        choice = ConflictChoice.None;
        ShowDialog();
    }

    public ConflictChoice GetChoice() => choice;

    // The names the importer uses.
    public void __na237b08343d77cf55d1a1ba0() => ShowModal();
}
