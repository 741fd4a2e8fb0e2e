using System.Windows.Forms;

/// <summary>
/// The progress bar of the panels (a WinForms control, so the panels' rows can hold it): the
/// IPersistable side the rows need, and the value / visibility names the crash reporter, the
/// nesting page and the upload panel use. Values are percentages (0..100, the range the
/// constructor sets).
/// </summary>
public sealed partial class ProgressIndicator : IPersistable
{
    private readonly ToolTip barToolTip = new ToolTip();
    private string barTooltipText = string.Empty;
    private int barIndent;
    private int barLevel;
    private int barOffset;
    private int barSize;

    /// <summary>Sets the percentage shown (clamped to the bar's range).</summary>
    public void SetValue(int percent) => Spacing(percent);

    /// <summary>Sets the percentage shown (the name the nesting page uses).</summary>
    public void SetWidth(int percent) => Spacing(percent);

    /// <summary>Sets the percentage shown (the name the crash reporter uses).</summary>
    public void SetPercent(int percent) => Spacing(percent);

    /// <summary>Sets the bar's maximum (the progress dialog's run length).</summary>
    public void SetMaximum(int max) => Width(max);

    /// <summary>Shows or hides the bar.</summary>
    public void SetBarVisible(bool visible) => Visible = visible;

    string IPersistable.GetLabel() => Name;
    void IPersistable.SetLabel(string label) => Name = label ?? string.Empty;
    string IPersistable.GetTooltip() => barTooltipText;

    void IPersistable.SetTooltip(string tooltip)
    {
        barTooltipText = tooltip ?? string.Empty;
        barToolTip.SetToolTip(this, barTooltipText);
    }

    bool IPersistable.IsActive() => Enabled;
    void IPersistable.SetActive(bool value) => Enabled = value;
    int IPersistable.GetHeight() => base.Height;
    void IPersistable.SetHeight(int value) => base.Height = value;
    void IPersistable.SetOrder(int value) => base.Width = value;
    bool IPersistable.IsVisible() => Visible;
    void IPersistable.SetVisible(bool value) => Visible = value;
    int IPersistable.GetIndent() => barIndent;
    void IPersistable.SetIndent(int value) => barIndent = value;
    int IPersistable.GetLevel() => barLevel;
    void IPersistable.SetLevel(int value) => barLevel = value;
    int IPersistable.GetOffset() => barOffset;
    void IPersistable.SetOffset(int value) => barOffset = value;
    object IPersistable.GetTag() => base.Tag;
    void IPersistable.SetTag(object tag) => base.Tag = tag;
    int IPersistable.GetSize() => barSize;
    void IPersistable.SetSize(int value) => barSize = value;
}
