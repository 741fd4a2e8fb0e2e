/// <summary>
/// Event sent on the EventBus after machine profiles were imported or edited, so views showing
/// profile values reload them.
/// </summary>
internal sealed class ProfileChangedMessage : IModelItem
{
}
