/// <summary>
/// Event sent on the EventBus after settings were edited in an attached-object settings editor.
/// </summary>
internal sealed class SettingsChangedEvent : IModelItem
{
}
