using System;

/// <summary>
/// A toolbar command that switches the view mode (e.g. transparent view). Activating it (a change
/// of the element) runs OnActivated; the toggle state shows whether the mode is on.
/// </summary>
internal abstract class ViewModeBase : ElementBase2
{
    private string shortcut;
    private bool pushButton;
    private bool toggled;

    protected ViewModeBase(string name)
        : base(name)
    {
    }

    public abstract string GetModeName();

    public abstract string GetToolTip();

    public override string GetTag() => GetModeName();

    public override string GetDescription() => GetToolTip();

    public string GetShortcut() => shortcut;

    public void SetShortcut(string value) => shortcut = value;

    public void SetIconType(Type iconType) => SetElementType(iconType);

    public void AssignKey(FCore.fservices.KeyService.FKey key) => SetKey(key);

    public bool IsPushButton() => pushButton;

    public void SetPushButton(bool value) => pushButton = value;

    public bool IsToggled() => toggled;

    public void SetIsToggled(bool value) => toggled = value;

    /// <summary>
    /// Clears the toggle state of the mode before it is applied again.
    /// </summary>
    public void ClearStatus() => toggled = false;

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        OnActivated(e);
    }

    protected virtual void OnActivated(EventArgs e)
    {
    }
}
