/*
 * A persistable list view of T0 items. It is configured with a count, title and enabled flag, fed
 * one item at a time with an image, text and value strings, and has ready and loaded flags.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

public interface IListHolder<T0> : IPersistable
{
    void Configure(int count, string title, bool enabled);
    void Apply(T0 item, SKBitmap image, string text, string[] values);
    void Reset();
    bool IsReady();
    void SetReady(bool value);
    /// <summary>
    /// Each Add method for an event has a matching Remove method to detach the same handler.
    /// </summary>
    void AddExpanded(EventHandler handler);
    void RemoveExpanded(EventHandler handler);
    void AddStarted(EventHandler handler);
    void RemoveStarted(EventHandler handler);
    void AddStopped(EventHandler handler);
    void RemoveStopped(EventHandler handler);
    List<T0> GetList();
    void SetCount(int count);
    bool IsLoaded();
    void SetLoaded(bool value);
}
