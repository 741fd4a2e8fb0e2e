using System;

public interface IEventSource : IPersistable
{
    /// <summary>
    /// SetData accepts any object, and this interface has no getter for it.
    /// </summary>
    void SetData(object data);
    void AddChanged(EventHandler handler);
    void RemoveChanged(EventHandler handler);
}
