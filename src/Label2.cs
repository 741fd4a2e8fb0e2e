using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// A text label of a panel. SetParent gives it the colour of a message kind (Info, Success,
/// Warning, Error); a locked label is shown bold.
/// </summary>
public sealed class Label2 : Label, INamedColorItem, IPersistable
{
    private string tooltipText = string.Empty;
    private readonly ToolTip toolTip = new ToolTip();
    private bool locked;
    private int level;
    private int indent;
    private int offset;
    private int size;
    private object tag;

    public Label2(string text = "")
    {
        Text = text ?? string.Empty;
        AutoSize = true;
        TextAlign = ContentAlignment.MiddleLeft;
        Margin = new Padding(3, 6, 3, 3);
    }

    public string GetTitle() => Text;

    public void SetTitle(string title) => Text = title ?? string.Empty;

    public bool GetLocked() => locked;

    public void SetLocked(bool value)
    {
        locked = value;
        Font = new Font(Font, value ? FontStyle.Bold : FontStyle.Regular);
    }

    public SKColor GetColor() => new SKColor(ForeColor.R, ForeColor.G, ForeColor.B, ForeColor.A);

    public void SetColor(SKColor color) => ForeColor = Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);

    /// <summary>Colours the text for the kind of message it shows.</summary>
    public void SetParent(MessageButtons kind)
    {
        switch (kind)
        {
            case MessageButtons.Success:
                ForeColor = Color.ForestGreen;
                break;
            case MessageButtons.Warning:
                ForeColor = Color.DarkOrange;
                break;
            case MessageButtons.Error:
                ForeColor = Color.Firebrick;
                break;
            case MessageButtons.Info:
                ForeColor = Color.SteelBlue;
                break;
            default:
                ForeColor = SystemColors.ControlText;
                break;
        }
    }

    public string GetLabel() => Name;

    public void SetLabel(string label) => Name = label;

    public string GetTooltip() => tooltipText;

    public void SetTooltip(string tooltip)
    {
        tooltipText = tooltip ?? string.Empty;
        toolTip.SetToolTip(this, tooltipText);
    }

    public bool IsActive() => Enabled;

    public void SetActive(bool value) => Enabled = value;

    public int GetHeight() => Height;

    public void SetHeight(int value) => Height = value;

    /// <summary>Sets the width (the pair of GetWidth in the controls of this program).</summary>
    public void SetOrder(int value) => Width = value;

    public bool IsVisible() => Visible;

    public void SetVisible(bool value) => Visible = value;

    public int GetIndent() => indent;

    public void SetIndent(int value) => indent = value;

    public int GetLevel() => level;

    public void SetLevel(int value) => level = value;

    public int GetOffset() => offset;

    public void SetOffset(int value) => offset = value;

    public object GetTag() => tag;

    public void SetTag(object value) => tag = value;

    public int GetSize() => size;

    public void SetSize(int value) => size = value;
}
