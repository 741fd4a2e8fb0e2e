/*
 * A bindable, persistable numeric input with width, height, depth, layer, opacity, label,
 * precision and color, and with click, change, move and enter events.
 */
using SkiaSharp;
using System;

public interface IFloatSettings : IBindableControl, IPersistable
{
    float GetWidth();
    void SetWidth(float value);
    /// <summary>
    /// This GetHeight returns float, but IPersistable.GetHeight returns int with the same name and
    /// no parameters, so an implementing class must implement at least one of them explicitly.
    /// </summary>
    float GetHeight();
    void SetHeight(float value);
    float GetDepth();
    void SetDepth(float value);
    int GetLayer();
    void SetLayer(int value);
    float GetOpacity();
    void SetOpacity(float value);
    string GetLabel2();
    /// <summary>
    /// The signature matches IPersistable.SetLabel, so one public method serves both. The getter
    /// here is GetLabel2.
    /// </summary>
    void SetLabel(string label);
    void AddChanged(EventHandler handler);
    void RemoveChanged(EventHandler handler);
    void SetPrecision(int value);
    void SetColor(SKColor color);
    bool IsEnabled();
    void AddClicked(EventHandler handler);
    void RemoveClicked(EventHandler handler);
    void AddMoved(EventHandler handler);
    /// <summary>Raised when the input takes the focus (AddMoved is raised when it loses it).</summary>
    void AddEntered(EventHandler handler);
    void RemoveMoved(EventHandler handler);
    void Refresh();
}
