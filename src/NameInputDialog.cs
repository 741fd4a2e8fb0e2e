using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A small modal dialog asking for one line of text (a name): a prompt, a text box filled with the
/// default text, and OK and Cancel. After ShowModal, IsConfirmed tells whether OK was chosen and
/// GetValue gives the text, trimmed.
/// </summary>
internal sealed class NameInputDialog : Form
{
    private readonly TextBox textBox;
    private bool confirmed;

    public NameInputDialog(string prompt, string defaultText)
    {
        Text = prompt ?? string.Empty;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new Size(360, 110);

        Label label = new Label { Text = prompt ?? string.Empty, AutoSize = true, Location = new Point(12, 12) };
        textBox = new TextBox { Text = defaultText ?? string.Empty, Location = new Point(12, 36), Width = 336 };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 72), Width = 75 };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 72), Width = 75 };
        Controls.Add(label);
        Controls.Add(textBox);
        Controls.Add(ok);
        Controls.Add(cancel);
        AcceptButton = ok;
        CancelButton = cancel;
        Shown += (sender, e) => textBox.SelectAll();
    }

    /// <summary>Shows the dialog and waits until it is closed.</summary>
    public void ShowModal()
    {
        confirmed = ShowDialog() == DialogResult.OK;
    }

    public bool IsConfirmed() => confirmed;

    public string GetValue() => textBox.Text.Trim();

    // The names older callers use.
    public void __na237b08343d77cf55d1a1ba0() => ShowModal();

    public new void Refresh() => ShowModal();

    public string GetPath() => GetValue();
}
