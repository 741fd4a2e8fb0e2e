internal abstract class ActionHandlerBase : HandlerBase
{
	protected ActionHandlerBase( string name ) : base( name ) { }

	// Handlers made without a name (DefaultModifier, NullProcessor) keep an empty one.
	protected ActionHandlerBase() : base( string.Empty ) { }

	public abstract void HandleAction( Layer? layer );

	/// <summary>Runs the handler on one layer.</summary>
	public void Apply( Layer? layer ) => HandleAction( layer );
}
