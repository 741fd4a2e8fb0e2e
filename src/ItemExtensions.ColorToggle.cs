using System;
using SkiaSharp;

/// <summary>
/// The other names the panels use for IColorItem members (ThemedLabel). IsLocked is the item's
/// visibility in these contracts.
/// </summary>
public static class ColorItemExtensions
{
    public static void SetDisplayedText(this IColorItem item, string text) => item.Heading(text);

    public static void SetText(this IColorItem item, string text) => item.Heading(text);

    public static void SetPropertyValue(this IColorItem item, string text) => item.Heading(text);

    public static void SetHeading(this IColorItem item, string text) => item.Heading(text);

    public static void Caption(this IColorItem item, string text) => item.Heading(text);

    public static void SetVisible(this IColorItem item, bool visible) => item.IsLocked(visible);

    public static void SetVisibility(this IColorItem item, bool visible) => item.IsLocked(visible);
}

/// <summary>
/// The other names the panels use for IToggleItem members (ExtendedTextBox): IsOn is multiline,
/// IsLocked is visibility and Priority is the height.
/// </summary>
public static class ToggleItemExtensions
{
    public static void SetDisplayedText(this IToggleItem item, string text) => item.Heading(text);

    public static void SetText(this IToggleItem item, string text) => item.Heading(text);

    public static void SetPropertyValue(this IToggleItem item, string text) => item.Heading(text);

    public static void SetHeading(this IToggleItem item, string text) => item.Heading(text);

    public static void SetVisible(this IToggleItem item, bool visible) => item.IsLocked(visible);

    public static void SetMultiline(this IToggleItem item, bool multiline) => item.IsOn(multiline);

    public static void SetMultilineMode(this IToggleItem item, bool multiline) => item.IsOn(multiline);

    public static void SetRowAutosize(this IToggleItem item, bool multiline) => item.IsOn(multiline);

    public static void SetRowMinimalHeight(this IToggleItem item, int height) => item.Priority(height);

    public static void SetHeight(this IToggleItem item, int height) => item.Priority(height);

    public static void SetWidth(this IToggleItem item, int width) => item.Order(width);

    public static void SetEnabled(this IToggleItem item, bool enabled) => item.IsActive(enabled);

    public static void SetChecked(this IToggleItem item, bool value) => item.IsOn(value);

    public static void SetTextColor(this IToggleItem item, SKColor color) => item.Color(color);

    public static void AddTextChangedHandler(this IToggleItem item, EventHandler handler) => item.AddChangedHandler(handler);
}

/// <summary>
/// The other names the panels use for IImageItem members (ImageButton): Heading is the text,
/// IsActive is Enabled.
/// </summary>
public static class ImageItemExtensions
{
    public static void SetText(this IImageItem item, string text) => item.Heading(text);

    public static void SetDisplayedText(this IImageItem item, string text) => item.Heading(text);

    public static void SetEnabled(this IImageItem item, bool enabled) => item.IsActive(enabled);

    public static void Caption(this IImageItem item, string text) => item.Heading(text);

    public static void SetVisible(this IImageItem item, bool visible) => item.IsLocked(visible);
}

/// <summary>
/// The other names the panels use for IFloatItem members (UnitInputBox): IsActive is Enabled,
/// IsLocked is visibility.
/// </summary>
public static class FloatItemExtensions
{
    public static void SetEnabled(this IFloatItem item, bool enabled) => item.IsActive(enabled);

    public static void SetVisible(this IFloatItem item, bool visible) => item.IsLocked(visible);
}

/// <summary>
/// The other names the panels use for INamedItem members: the name is the caption the container
/// shows, IsActive is enabled and IsLocked is visibility (as in the other property-bag items).
/// </summary>
public static class NamedItemExtensions
{
    public static void SetText(this INamedItem item, string text) => item.SetName(text);

    public static void SetDisplayedText(this INamedItem item, string text) => item.SetName(text);

    public static void SetEnabled(this INamedItem item, bool enabled) => item.IsActive(enabled);

    public static void SetVisible(this INamedItem item, bool visible) => item.IsLocked(visible);
}

/// <summary>
/// The other names the panels use for INamedColorItem members: the title is the shown text.
/// </summary>
public static class NamedColorItemExtensions
{
    public static void SetText(this INamedColorItem item, string text) => item.SetTitle(text);

    public static void SetVisibility(this INamedColorItem item, bool visible) => item.SetVisible(visible);
}

/// <summary>
/// The other names the panels use for IOptionItem members: the flag is the checked state (as
/// IsOn is for IToggleItem) and __n5d849526bf14308face809aa is the height (as for TextBox).
/// </summary>
public static class OptionItemExtensions
{
    public static void SetChecked(this IOptionItem item, bool value) => item.SetFlag(value);

    public static void SetItemHeight(this IOptionItem item, int height) => item.SetHeight(height);
}
