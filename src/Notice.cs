/// <summary>
/// Message on the MessageBus asking progress and parameter panels to refresh their status.
/// </summary>
internal sealed class Notice : ObjectBase
{
}
