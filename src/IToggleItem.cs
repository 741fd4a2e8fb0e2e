public interface IToggleItem : ICaptionedItem, IPropertyBag
{
	bool IsOn();
	void IsOn( bool value );
	bool IsPinned();
	void IsPinned( bool value );
	string? Heading();
	void Heading( string? value );
	SkiaSharp.SKColor Color();
	void Color( SkiaSharp.SKColor value );
	bool IsExpanded();
	void IsExpanded( bool value );
	void Reset();
	void AddToggledHandler( System.EventHandler handler );
	void RemoveToggledHandler( System.EventHandler handler );
	void AddChangedHandler( System.EventHandler handler );
	void RemoveChangedHandler( System.EventHandler handler );
	void SetSubtitle( string? subtitle );
}
