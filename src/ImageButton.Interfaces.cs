using System;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// The image button as the panels' push button (Button2, built by ControlFactory.CreateButton): the
/// same text, image, click and dialog result as its IImageItem side.
/// </summary>
public sealed partial class ImageButton : Button2, IPersistable
{
    private readonly ToolTip buttonToolTip = new ToolTip();
    private string buttonTooltipText = string.Empty;
    private int buttonIndent;
    private int buttonLevel;
    private int buttonSize;

    string Button2.GetDisplayText() => Heading();

    void Button2.SetDisplayText(string text) => Heading(text);

    void Button2.add_Activated(EventHandler handler) => AddClickedHandler(handler);

    void Button2.remove_Activated(EventHandler handler) => RemoveClickedHandler(handler);

    /// <summary>Clicking the button on a modal window closes it with OK.</summary>
    void Button2.ApplyOkResult(IPrintMachine model)
    {
        DialogResult = DialogResult.OK;
        Anchor = AnchorStyles.Bottom;
    }

    /// <summary>Clicking the button on a modal window closes it with Cancel.</summary>
    void Button2.ApplyCancelResult(IPrintMachine model)
    {
        DialogResult = DialogResult.Cancel;
        Anchor = AnchorStyles.Bottom;
    }

    string IPersistable.GetLabel() => Name;
    void IPersistable.SetLabel(string label) => Name = label;
    string IPersistable.GetTooltip() => buttonTooltipText;

    void IPersistable.SetTooltip(string tooltip)
    {
        buttonTooltipText = tooltip ?? string.Empty;
        buttonToolTip.SetToolTip(this, buttonTooltipText);
    }

    bool IPersistable.IsActive() => Enabled;
    void IPersistable.SetActive(bool value) => Enabled = value;
    int IPersistable.GetHeight() => Height;
    void IPersistable.SetHeight(int value) => Height = value;
    void IPersistable.SetOrder(int value) => Width = value;
    bool IPersistable.IsVisible() => Visible;
    void IPersistable.SetVisible(bool value) => Visible = value;
    int IPersistable.GetIndent() => buttonIndent;
    void IPersistable.SetIndent(int value) => buttonIndent = value;
    int IPersistable.GetLevel() => buttonLevel;
    void IPersistable.SetLevel(int value) => buttonLevel = value;
    int IPersistable.GetOffset() => _index;
    void IPersistable.SetOffset(int value) => _index = value;
    object IPersistable.GetTag() => base.Tag;
    void IPersistable.SetTag(object tag) => base.Tag = tag;
    int IPersistable.GetSize() => buttonSize;
    void IPersistable.SetSize(int value) => buttonSize = value;
}
