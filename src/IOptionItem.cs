/*
 * A bindable, persistable option with a flag, title, tint, visibility and active state, plus Reset
 * and click and hover events.
 */
using SkiaSharp;
using System;

public interface IOptionItem : IBindableControl, IPersistable
{
    bool GetFlag();
    void SetFlag(bool value);
    bool GetVisible();
    /// <summary>
    /// Visibility here uses GetVisible and SetVisible3, which are separate members from
    /// IPersistable's IsVisible and SetVisible.
    /// </summary>
    void SetVisible3(bool value);
    string GetTitle();
    void SetTitle(string title);
    SKColor GetTint();
    void SetTint(SKColor color);
    bool GetActive();
    void SetActive2(bool value);
    void Reset();
    void AddClicked(EventHandler handler);
    void RemoveClicked(EventHandler handler);
    void AddHovered(EventHandler handler);
    void RemoveHovered(EventHandler handler);
    /// <summary>
    /// This overloads IPersistable.SetTag(object). An argument typed as string binds to this
    /// overload at compile time.
    /// </summary>
    void SetTag(string tag);
}
