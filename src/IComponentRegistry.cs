/*
 * Registry of IModelItem instances with generic registration, pending additions, Resolve<T>, a
 * count and per-type callback subscriptions, which can be removed by Guid or by handler.
 */
#nullable enable
using System;

internal interface IComponentRegistry
{
    void Register<T>(T? item) where T : IModelItem;
    void AddPending<T>(T? item) where T : IModelItem;
    void Resolve<T>();
    void Clear();
    int GetCount();
    /// <summary>
    /// The Guid passed here is the same kind of key that Unsubscribe(Guid) and GetIndex take.
    /// </summary>
    void Subscribe<T>(Action<T?> callback, Guid id) where T : IModelItem;
    void Subscribe<T>(Action<T?> callback) where T : IModelItem;
    void Unsubscribe(Guid id);
    /// <summary>Removes every subscription for T with this handler.</summary>
    void Unsubscribe<T>(Action<T?> callback) where T : IModelItem;
    int GetIndex(Guid id);
}
