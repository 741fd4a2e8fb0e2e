/// <summary>
/// Wraps a caller-supplied document-loaded handler and stop action as a mode. Executing runs the
/// handler and then redraws the main viewport, and deactivation runs the base teardown before the
/// stop action.
/// </summary>
internal class CallbackItem : ModeBase
{
    private System.Action<DocumentLoadedArgs> handler;

    public CallbackItem(string name, System.Action<DocumentLoadedArgs> handler, System.Action stopAction, bool flag)
		: base(string.Concat(name, ResourceStrings.GetString(1582499431), string.Format(ResourceStrings2.CountFormat(), 1)), flag, false, true)
	{
		this.SetHandler(handler);
		this.SetStopAction(stopAction);
	}

	public System.Action<DocumentLoadedArgs> GetHandler()
	{
		return this.handler;
	}

	public void SetHandler(System.Action<DocumentLoadedArgs> value)
	{
		this.handler = value;
	}

    public override void OnExecute(DocumentLoadedArgs args)
	{
		this.GetHandler()?.Invoke(args);
		// The redraw comes after the handler, so it shows what the handler changed. If any link in
		// this chain is null, nothing is redrawn.
		AppHost.GetMainWindow()?.Viewport?.Redraw();
	}

	public override void RaiseSelectionChanged(StlPlacement p)
	{
		if (this.GetSelectionHandler() == null)
		{
			return;
		}
		this.GetSelectionHandler()(p);
	}

	public override void Subscribe()
	{
		base.Subscribe();
	}

	public override void Deactivate(bool p)
	{
		base.Deactivate(p);
		this.GetStopAction()?.Invoke();
	}
}
