/// <summary>
/// A view-mode command (shaded, wireframe, transparent, filled frame): an ElementBase2 that the
/// view toolbar groups as a tool. Running it (OnChanged) ends the active tool, then calls the
/// subclass's hook. The subclasses name the setters and hooks their own way; those names are kept.
/// </summary>
internal abstract class ToolBase2 : ElementBase2
{
    protected ToolBase2(string name)
        : base(name)
    {
    }

    /// <summary>Ends the active tool so the view mode applies to a plain view.</summary>
    protected void PrepareView()
    {
        SceneState.ResetTool();
    }

    protected void Croak() => PrepareView();

    protected void SetShortcutKey(FCore.fservices.KeyService.FKey key) => SetKey(key);

    protected void SetShortcut(FCore.fservices.KeyService.FKey key) => SetKey(key);

    protected void SetHotkey(FCore.fservices.KeyService.FKey key) => SetKey(key);

    protected void SetToolShortcut(FCore.fservices.KeyService.FKey key) => SetKey(key);

    protected void setdisplayname(string text) => SetCategory(text);

    protected void setdescription(string text) => SetDescription(text);

    protected void LinkedAlsoType(Type type) => SetElementType(type);

    /// <summary>Lets the command run again while it is already the active mode.</summary>
    protected void allowRepeat(bool value) => SetNotifying(value);

    protected void provenir(bool value) => SetReadOnly(value);

    public virtual string GetTitle() => GetName();

    public virtual string GetCaption() => GetTitle();

    public virtual string GetDisplayName() => GetTitle();

    public virtual string GetHelpText() => GetCaption();

    public virtual string Title => GetTitle();

    public override string GetTag() => Title;

    public override string GetDescription() => GetHelpText();

    public virtual string Category => GetCategory();

    protected virtual void OnShown(EventArgs e) { }

    protected virtual void OnActivated(EventArgs e) { }

    protected virtual void OnLoad(EventArgs e) { }

    protected virtual void OnInvoked(EventArgs e) { }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        OnShown(e);
        OnActivated(e);
        OnLoad(e);
        OnInvoked(e);
    }
}
