/// <summary>
/// The questions ModelView asks the active mode while the mouse moves, answered from the mode's
/// flags: a pending mode (point picking) follows the hover ray, a busy mode (selection tasks) opens a
/// selection box on drag, and a locked mode takes update messages (HandleUpdate) while dragging.
/// </summary>
internal abstract partial class ScreenBase
{
    public bool WantsHover() => GetIsPending();

    public bool UsesBoxSelection() => GetIsBusy();

    public bool WantsDrag() => GetIsLocked();
}
