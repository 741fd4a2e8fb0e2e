using System;
using System.Collections.Generic;

/// <summary>
/// A drop-down list of objects of type T (machines, profiles, devices, cultures) with the selected
/// object as its value (ValueItem).
/// </summary>
public interface MachineSelectorBase<T> : IPersistable
{
    /// <summary>The objects listed, in order. Setting it keeps the selection when the selected object is still listed.</summary>
    List<T> FObjects { get; set; }

    /// <summary>The selected object, or default(T) when nothing is selected. Setting an unlisted object clears the selection.</summary>
    T FSelectedObject { get; set; }

    void AddSelectionChanged(EventHandler handler);

    void RemoveSelectionChanged(EventHandler handler);
}

/// <summary>
/// The other names the panels use for MachineSelectorBase members.
/// </summary>
public static class MachineSelectorBaseExtensions
{
    public static void AddSelectionHandler<T>(this MachineSelectorBase<T> selector, EventHandler handler) => selector.AddSelectionChanged(handler);

    public static void AddStarted<T>(this MachineSelectorBase<T> selector, EventHandler handler) => selector.AddSelectionChanged(handler);
}
