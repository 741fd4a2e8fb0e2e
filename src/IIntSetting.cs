/*
 * Captioned integer setting with a list of item strings, an enabled state, separate changed,
 * enabled and selected notifications, and a refresh call.
 */
#nullable enable
using System;
using System.Collections.Generic;

public interface IIntSetting : ICaptionedItem, IPropertyBag
{
    /// <summary>
    /// The value is read through GetValue2 and written through SetValue.
    /// </summary>
    int GetValue2();
    void SetValue(int value);
    void SetItems(List<string> items);
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
    bool IsEnabled();
    void AddEnabledHandler(EventHandler handler);
    void RemoveEnabledHandler(EventHandler handler);
    void AddSelectedHandler(EventHandler handler);
    void RemoveSelectedHandler(EventHandler handler);
    void Refresh();
}
