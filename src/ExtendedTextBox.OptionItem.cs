using System;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// The text box as the panels' named text item (IOptionItem, built by ControlFactory.CreateNamedItem):
/// the same text, colour, multiline flag and events as its IToggleItem side.
/// </summary>
public sealed partial class ExtendedTextBox : IOptionItem, IPersistable
{
    private readonly ToolTip optionToolTip = new ToolTip();
    private string optionTooltipText = string.Empty;
    private int optionIndent;
    private int optionLevel;

    bool IOptionItem.GetFlag() => IsOn;
    void IOptionItem.SetFlag(bool value) => IsOn = value;
    bool IOptionItem.GetVisible() => Visible;
    void IOptionItem.SetVisible3(bool value) => Visible = value;
    string IOptionItem.GetTitle() => Caption();
    void IOptionItem.SetTitle(string title) => Caption(title);
    SKColor IOptionItem.GetTint() => BackgroundColor;
    void IOptionItem.SetTint(SKColor color) => BackgroundColor = color;
    bool IOptionItem.GetActive() => Enabled;
    void IOptionItem.SetActive2(bool value) => Enabled = value;
    void IOptionItem.Reset() => Reset();
    void IOptionItem.AddClicked(EventHandler handler) => ValueChanged += handler;
    void IOptionItem.RemoveClicked(EventHandler handler) => ValueChanged -= handler;
    void IOptionItem.AddHovered(EventHandler handler) => AddChangedHandler(handler);
    void IOptionItem.RemoveHovered(EventHandler handler) => RemoveChangedHandler(handler);
    void IOptionItem.SetTag(string tag) => Tag = tag;

    string IPersistable.GetLabel() => Label;
    void IPersistable.SetLabel(string label) => Label = label;
    string IPersistable.GetTooltip() => optionTooltipText;

    void IPersistable.SetTooltip(string tooltip)
    {
        optionTooltipText = tooltip ?? string.Empty;
        optionToolTip.SetToolTip(this, optionTooltipText);
    }

    bool IPersistable.IsActive() => Enabled;
    void IPersistable.SetActive(bool value) => Enabled = value;
    int IPersistable.GetHeight() => Height;
    void IPersistable.SetHeight(int value) => Height = value;
    void IPersistable.SetOrder(int value) => Width = value;
    bool IPersistable.IsVisible() => Visible;
    void IPersistable.SetVisible(bool value) => Visible = value;
    int IPersistable.GetIndent() => optionIndent;
    void IPersistable.SetIndent(int value) => optionIndent = value;
    int IPersistable.GetLevel() => optionLevel;
    void IPersistable.SetLevel(int value) => optionLevel = value;
    int IPersistable.GetOffset() => Index;
    void IPersistable.SetOffset(int value) => Index = value;
    object IPersistable.GetTag() => Data;
    void IPersistable.SetTag(object tag) => Data = tag;
    int IPersistable.GetSize() => Rank;
    void IPersistable.SetSize(int value) => Rank = value;
}
