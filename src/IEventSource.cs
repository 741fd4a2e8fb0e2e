using System;

/// <summary>
/// A property view that shows one object and reports edits. Callers use it both as an IPersistable
/// (added to layouts) and as an IPropertyBag (bound with BindingManager), and call it by two sets of
/// names: SetData/AddChanged/RemoveChanged and Attach/AddChangedHandler/RemoveChangedHandler.
/// </summary>
public interface IEventSource : IPersistable, IPropertyBag
{
    /// <summary>
    /// SetData accepts any object, and this interface has no getter for it.
    /// </summary>
    void SetData(object data);
    void AddChanged(EventHandler handler);
    void RemoveChanged(EventHandler handler);

    /// <summary>Same as SetData.</summary>
    void Attach(object? target);
    /// <summary>Same as AddChanged.</summary>
    void AddChangedHandler(EventHandler handler);
    /// <summary>Same as RemoveChanged.</summary>
    void RemoveChangedHandler(EventHandler handler);
}
