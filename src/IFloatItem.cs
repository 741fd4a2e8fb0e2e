public interface IFloatItem : ICaptionedItem, IPropertyBag
{
	float Ratio();
	void Ratio( float value );
	float Ceiling();
	void Ceiling( float value );
	float Floor();
	void Floor( float value );
	int Precision();
	void Precision( int value );
	float Step();
	void Step( float value );
	string? Hint();
	void Hint( string? value );
	void AddScaleChangedHandler( System.EventHandler handler );
	void RemoveScaleChangedHandler( System.EventHandler handler );
	void SetLevel( int level );
	void SetTint( SkiaSharp.SKColor color );
	bool IsReady();
	void AddFocusHandler( System.EventHandler handler );
	void RemoveFocusHandler( System.EventHandler handler );
	void AddBlurHandler( System.EventHandler handler );
	void RemoveBlurHandler( System.EventHandler handler );
	void Flush();
}
