public interface IEventSource : IPropertyBag
{
	void Attach( object? target );
	void AddChangedHandler( System.EventHandler handler );
	void RemoveChangedHandler( System.EventHandler handler );
}
