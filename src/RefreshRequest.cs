/// <summary>Message asking open panels to refresh their view (published on the MessageBus).</summary>
internal sealed class RefreshRequest : ObjectBase, IModelItem
{
}
