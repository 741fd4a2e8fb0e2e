/// <summary>
/// Message published on the MessageBus after a support profile of the current machine has been
/// selected, so panels and tools showing profile values reload them.
/// </summary>
internal sealed class ProfileLoadedArgs : ObjectBase
{
}
