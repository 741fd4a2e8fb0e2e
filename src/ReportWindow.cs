using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A window showing a read-only text (a report, an integration guide, a version history) with a
/// Close button. ShowDialog shows it modally, ShowWindow without blocking.
/// </summary>
internal sealed class ReportWindow : Form
{
    private readonly TextBox textBox;

    public ReportWindow(int width, int height, string title, string text, Icon icon)
    {
        Text = title ?? string.Empty;
        ClientSize = new Size(width, height);
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
        MinimizeBox = false;
        if (icon != null)
        {
            Icon = icon;
        }
        textBox = new TextBox
        {
            Dock = DockStyle.Fill,
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Font = new Font(FontFamily.GenericMonospace, 9f),
            Text = (text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine)
        };
        Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, Height = 28, DialogResult = DialogResult.Cancel };
        Controls.Add(textBox);
        Controls.Add(close);
        CancelButton = close;
        Shown += (sender, e) => textBox.Select(0, 0);
    }

    public string GetText() => textBox.Text;

    public new void ShowDialog() => base.ShowDialog();

    public void ShowWindow() => Show();

    public void __na237b08343d77cf55d1a1ba0() => base.ShowDialog();
}
