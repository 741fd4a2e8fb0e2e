/// <summary>The message registry's steps (IComponentRegistry, EventBus.Instance) under the names its callers use.</summary>
internal static class ComponentRegistryNames
{
    /// <summary>Hands the message to every handler of its type at once (Register).</summary>
    public static void Publish<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.Register(item);

    public static void Post<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.Register(item);

    /// <summary>Queues the message until the view's frame resolves it (AddPending), as the scene layer's SetSticky does.</summary>
    public static void Dispatch<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.AddPending(item);

    public static void __nc98f44f092d2321d17a2adb1<T>(this IComponentRegistry registry, T item) where T : IModelItem => registry.Register(item);

    public static void __n2066bdb2a995c9822da51d28<T>(this IComponentRegistry registry, System.Action<T> callback, Guid id) where T : IModelItem => registry.Subscribe(callback, id);

    /// <summary>How many subscriptions carry this id (GetIndex).</summary>
    public static int __n68a069ab3ae56d5cf87caaa6(this IComponentRegistry registry, Guid id) => registry.GetIndex(id);

    public static void __nd773111b5fe20f67afedc5d5(this IComponentRegistry registry, Guid id) => registry.Unsubscribe(id);

    /// <summary>Drops the pending messages (Clear).</summary>
    public static void ClearPending(this IComponentRegistry registry) => registry.Clear();
}
