/// <summary>
/// Event sent on the EventBus after a support profile has been selected, so panels and tools
/// showing profile values reload them.
/// </summary>
internal sealed class ProfileLoadedEvent : IModelItem
{
}
