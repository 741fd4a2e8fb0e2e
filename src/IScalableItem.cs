public interface IScalableItem : ICaptionedItem, IPropertyBag
{
	int Level();
	void Level( int value );
	int Offset();
	void Offset( int value );
	int Scale();
	void Scale( int value );
	int Step();
	void Step( int value );
	string? Hint();
	void Hint( string? value );
	void AddScaleChangedHandler( System.EventHandler handler );
	void RemoveScaleChangedHandler( System.EventHandler handler );
	void SetLevel( int level );
	bool IsReady();
	void AddFocusHandler( System.EventHandler handler );
	void RemoveFocusHandler( System.EventHandler handler );
	void AddBlurHandler( System.EventHandler handler );
	void RemoveBlurHandler( System.EventHandler handler );
	void Flush();
}
