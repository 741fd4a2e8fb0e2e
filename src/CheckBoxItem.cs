using System;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// Check box of a panel: the caption text beside the box, the checked state as its value and an
/// optional hint shown as tooltip.
/// </summary>
public sealed class CheckBoxItem : CheckBox, CheckBoxInput, IPersistable
{
    private string tooltipText = string.Empty;
    private readonly ToolTip toolTip = new ToolTip();
    private int level;
    private int indent;
    private int offset;
    private int size;
    private object tag;

    public CheckBoxItem(string name, string text, bool isChecked = false, string hint = "")
    {
        Name = name ?? string.Empty;
        Text = text ?? string.Empty;
        AutoSize = true;
        Checked = isChecked;
        if (!string.IsNullOrEmpty(hint))
        {
            SetTooltip(hint);
        }
    }

    public bool IsChecked() => Checked;

    public void SetChecked(bool value) => Checked = value;

    public void AddCheckedChanged(EventHandler handler) => CheckedChanged += handler;

    public void RemoveCheckedChanged(EventHandler handler) => CheckedChanged -= handler;

    public bool IsEnabled() => Enabled && Checked;

    public new void Refresh()
    {
        toolTip.RemoveAll();
        base.Refresh();
    }

    public void SetImage(SKBitmap image)
    {
        Image = image == null ? null : GraphicsExtensions.ToDrawingBitmap(image);
        TextImageRelation = TextImageRelation.ImageBeforeText;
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
