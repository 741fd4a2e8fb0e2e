/// <summary>
/// The program's message bus (MessageBus is the one instance): typed messages delivered to the
/// subscribers of their exact type, subscriptions tagged with an owner id, and held ("sticky")
/// messages published later.
/// </summary>
internal interface MessageHub
{
    void Publish<T>(T message) where T : ObjectBase;

    void SetSticky<T>(T message) where T : ObjectBase;

    int GetStickyCount();

    void ClearSticky();

    void Subscribe<T>(Action<T> action, Guid ownerId = default(Guid)) where T : ObjectBase;

    void Unsubscribe<T>(Action<T> action) where T : ObjectBase;

    void UnsubscribeOwner(Guid ownerId);

    int CountOwned(Guid ownerId);

    void ClearSubscribers();

    void PublishSticky<T>();
}
