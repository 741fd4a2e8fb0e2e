/// <summary>The shared message registry (EventBus.Instance) under the names its callers use.</summary>
sealed partial class EventBus
{
    public static IComponentRegistry GetInstance() => Instance();

    public static IComponentRegistry GetRegistry() => Instance();

    public static IComponentRegistry Current() => Instance();

    public static IComponentRegistry Get() => Instance();

    public static IComponentRegistry GetDefault() => Instance();

    public static IComponentRegistry Registry() => Instance();

    /// <summary>A subscription without an id (IComponentRegistry.Subscribe); Unsubscribe(Guid) cannot reach it.</summary>
    public void Subscribe<T>(Action<T> handler) where T : IModelItem => Subscribe(handler, Guid.Empty);
}
