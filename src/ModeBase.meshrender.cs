/// <summary>The active mode under the names the settings panels use.</summary>
abstract partial class ModeBase
{
    /// <summary>
    /// Lets the panel's apply button (and Enter) confirm this mode: it sets the confirm flag
    /// that CanConfirm reads.
    /// </summary>
    public void SetEditing(bool editing) => SetLocked(editing);

    /// <summary>Asks the views to redraw the mode's state (after a pick changed it).</summary>
    public void Refresh() => EventBus.Instance().Register<RefreshEvent>(new RefreshEvent());
}
