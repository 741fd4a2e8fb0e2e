/// <summary>
/// Message on the MessageBus after the settings were reset to their defaults, so pages showing
/// settings values rebuild themselves.
/// </summary>
internal sealed class SettingsResetMessage : ObjectBase
{
}
