/// <summary>The message registry's steps (IComponentRegistry, EventBus.Instance) under the names its callers use.</summary>
internal static class ComponentRegistryNames
{
    /// <summary>Hands the message to every handler of its type at once (Register).</summary>
    public static void Publish<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.Register(item);

    public static void Post<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.Register(item);

    /// <summary>Queues the message until the view's frame resolves it (AddPending), as the scene layer's SetSticky does.</summary>
    public static void Dispatch<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.AddPending(item);

    public static void Send<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.Register(item);

    public static void AddSubscription<T>(this IComponentRegistry registry, System.Action<T> callback, Guid id) where T : IModelItem => registry.Subscribe(callback, id);

    /// <summary>How many subscriptions carry this id (GetIndex).</summary>
    public static int CountSubscriptions(this IComponentRegistry registry, Guid id) => registry.GetIndex(id);

    public static void RemoveSubscriptions(this IComponentRegistry registry, Guid id) => registry.Unsubscribe(id);

    /// <summary>Drops the pending messages (Clear).</summary>
    public static void ClearPending(this IComponentRegistry registry) => registry.Clear();
}
