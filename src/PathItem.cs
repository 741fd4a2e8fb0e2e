using System;
using System.Windows.Forms;

/// <summary>
/// Path field of a panel: a button whose caption is the file path (or the item name while no path
/// is set). Clicking it raises the click handlers, which open the chooser.
/// </summary>
public sealed class PathItem : Button, MachineOption
{
    private string filePath = string.Empty;
    private string tooltipText = string.Empty;
    private readonly ToolTip toolTip = new ToolTip();
    private int level;
    private int indent;
    private int offset;
    private int size;
    private object tag;

    public PathItem(string name, string path)
    {
        Name = name ?? string.Empty;
        AutoEllipsis = true;
        TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        SetFilePath(path);
    }

    public string GetFilePath() => filePath;

    public void SetFilePath(string path)
    {
        filePath = path ?? string.Empty;
        Text = filePath.Length > 0 ? filePath : Name;
        toolTip.SetToolTip(this, filePath.Length > 0 ? filePath : tooltipText);
    }

    public void AddClickedHandler(EventHandler handler) => Click += handler;

    public string GetLabel() => Name;

    public void SetLabel(string label)
    {
        Name = label ?? string.Empty;
        if (filePath.Length == 0)
        {
            Text = Name;
        }
    }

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
