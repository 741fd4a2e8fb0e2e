using System;

/// <summary>
/// Pick tool shown while a face of a part is picked to align it (hover shows the preview). While open it passes every pick (DocumentLoadedArgs) to the
/// picked callback and every hover message to the hover callback; closing it calls the cancel
/// callback once.
/// </summary>
internal sealed class FacePickTool : ModeBase
{
    private readonly Guid id = Guid.NewGuid();
    private readonly Action<DocumentLoadedArgs> picked;
    private readonly Action cancelled;
    private Action<FaceHoverPreview> hover;
    private bool open;

    public string Title { get; }

    /// <summary>
    /// When true the tool stays open after a pick; otherwise it closes after the first one.
    /// </summary>
    public bool StayOpen { get; }

    public FacePickTool(string title, Action<DocumentLoadedArgs> picked, Action cancelled, bool stayOpen)
        : base(title, true, false, true)
    {
        Title = title;
        this.picked = picked;
        this.cancelled = cancelled;
        StayOpen = stayOpen;
    }

    public void SetHoverHandler(Action<FaceHoverPreview> handler) => hover = handler;

    public bool IsOpen() => open;

    public void Open()
    {
        if (open)
            return;
        open = true;
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnPicked, id);
        EventBus.Instance().Subscribe<FaceHoverPreview>(OnHover, id);
    }

    public void Close()
    {
        if (!open)
            return;
        open = false;
        EventBus.Instance().Unsubscribe(id);
        cancelled?.Invoke();
    }

    private void OnPicked(DocumentLoadedArgs args)
    {
        picked?.Invoke(args);
        if (!StayOpen)
            Close();
    }

    private void OnHover(FaceHoverPreview args)
    {
        hover?.Invoke(args);
    }

    /// <summary>Made the active mode (AppSettings.SetTool): starts listening for picks and hovers.</summary>
    public override void Subscribe()
    {
        base.Subscribe();
        Open();
    }

    /// <summary>Left as the active mode: stops listening and runs the cancel callback.</summary>
    public override void Deactivate(bool actionExecuted)
    {
        base.Deactivate(actionExecuted);
        Close();
    }
}
