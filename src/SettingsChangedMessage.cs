/// <summary>
/// Message on the MessageBus after the program settings were changed (configuration dialog,
/// import or reset), so pages showing settings values reload them.
/// </summary>
internal sealed class SettingsChangedMessage : ObjectBase
{
}
