/// <summary>
/// Holds a MarkerItem and a handler value and adds or removes that handler on the item's Changed
/// event. Resume, which Start and Pause call, adds the handler only when pendingAttach is already
/// false: the first call just clears the flag, and each later call adds it again. Stop removes it
/// once.
/// </summary>
internal sealed class ChangeListener : BindingBase, IControlHandle
{
    private MarkerItem source;
    private Vector3 handler;
    public bool pendingAttach = true;

    public ChangeListener(MarkerItem source, Vector3 handler)
    {
        SetSource(source);
        SetHandler(handler);
    }

    public MarkerItem GetSource()
    {
        return source;
    }

    public void SetSource(MarkerItem value)
    {
        source = value;
    }

    public Vector3 GetHandler()
    {
        return handler;
    }

    public void SetHandler(Vector3 value)
    {
        handler = value;
    }

    public void Resume()
    {
        if (!pendingAttach)
        {
            GetSource().Changed += GetHandler();
        }
        pendingAttach = false;
    }

    public void Stop()
    {
        GetSource().Changed -= GetHandler();
    }

    public void Pause()
    {
        Resume();
    }

    public string Describe()
    {
        return ResourceStrings.GetString(1582527689) + GetHandler().ToString();
    }

    public void Start() => Resume();
    public string? Title() => Describe();
}
