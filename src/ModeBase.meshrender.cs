/// <summary>The active mode under the names the settings panels use.</summary>
abstract partial class ModeBase
{
    /// <summary>
    /// Lets the panel's apply button (and Enter) confirm this mode: it sets the confirm flag
    /// that CanConfirm reads.
    /// </summary>
    public void SetEditing(bool editing) => SetLocked(editing);

    /// <summary>The same confirm flag, as the support and document panels name it.</summary>
    public void SetApplyVisible(bool visible) => SetLocked(visible);

    public void SetShowAllProfiles(bool value) => SetLocked(value);

    /// <summary>The panel's apply button: confirms the mode (Confirm).</summary>
    public void Apply() => Confirm();

    /// <summary>Asks the views to redraw the mode's state (after a pick changed it).</summary>
    public void Refresh() => EventBus.Instance().Register<RefreshEvent>(new RefreshEvent());
}
