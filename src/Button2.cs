using System;
using SkiaSharp;

/// <summary>
/// A push button of a panel (ImageButton): text, optional image, click handlers, and the dialog
/// result it gives a modal window.
/// </summary>
public interface Button2 : IPersistable
{
    void SetImage(SKBitmap image);

    string GetDisplayText();

    void SetDisplayText(string text);

    void add_Activated(EventHandler handler);

    void remove_Activated(EventHandler handler);

    void ApplyOkResult(IPrintMachine model);

    void ApplyCancelResult(IPrintMachine model);
}

/// <summary>
/// The other names the panels use for Button2 members.
/// </summary>
public static class Button2Extensions
{
    public static string GetTitle(this Button2 button) => button.GetDisplayText();

    public static void SetTitle(this Button2 button, string text) => button.SetDisplayText(text);

    public static void SetText(this Button2 button, string text) => button.SetDisplayText(text);

    public static void SetIcon(this Button2 button, SKBitmap image) => button.SetImage(image);

    public static void AddClick(this Button2 button, EventHandler handler) => button.add_Activated(handler);

    public static void AddClickHandler(this Button2 button, EventHandler handler) => button.add_Activated(handler);

    public static void AddClicked(this Button2 button, EventHandler handler) => button.add_Activated(handler);

    public static void AddActivatedHandler(this Button2 button, EventHandler handler) => button.add_Activated(handler);

    /// <summary>Enables or disables the button.</summary>
    public static void SetButtonEnabled(this Button2 button, bool enabled) => button.SetActive(enabled);

    /// <summary>Shows or hides the button.</summary>
    public static void SetButtonVisible(this Button2 button, bool visible) => button.SetVisible(visible);
}
