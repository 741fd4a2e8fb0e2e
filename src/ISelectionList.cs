/*
 * Property bag that holds a list of objects and the selected one, with change notification.
 */
#nullable enable
using System;
using System.Collections.Generic;

public interface ISelectionList<T0> : IPropertyBag
{
    T0? FSelectedObject { get; set; }
    /// <summary>
    /// The object list can only be set here, not read.
    /// </summary>
    List<T0> FObjects { set; }
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
}
