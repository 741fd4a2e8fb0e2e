/// <summary>
/// Holds one ItemModel. Play and Stop each hand it to an AppHost member (alvw for Play, alvv for
/// Stop) and then register a ContextEvent carrying it on the EventBus. Pause and Start both route
/// to Play.
/// </summary>
internal sealed class ContextPublisher : BindingBase, IControlHandle
{
    private ItemModel context;
    public ContextPublisher(ItemModel a)
    {
        SetContext(a);
    }

    public ItemModel GetContext()
    {
        return context;
    }

    public void SetContext(ItemModel a)
    {
        context = a;
    }

    public void Play()
    {
        AppHost.ajpy().pdd.aabw.alvw(GetContext());
        EventBus.Instance().Register<ContextEvent>(new ContextEvent(GetContext()));
    }

    public void Stop()
    {
        AppHost.ajpy().pdd.aabw.alvv(GetContext());
        // Stop registers the same ContextEvent type with the same context as Play does.
        EventBus.Instance().Register<ContextEvent>(new ContextEvent(GetContext()));
    }

    public void Pause()
    {
        Play();
    }

    public string GetTitle()
    {
        // Throws if the context or its Owner member is null.
        return ResourceStrings.GetString(1582524918) + GetContext().Owner.ModelName;
    }

    public void Start() => Play();
    public string? Title() => GetTitle();
}
