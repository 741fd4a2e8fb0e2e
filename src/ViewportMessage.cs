/// <summary>
/// Published on the event bus when the 3D view's content changes as a whole (a job folder was imported), so the
/// view and the tool host refresh.
/// </summary>
public sealed class ViewportMessage : IModelItem
{
}
