public interface IImageStyle : IPropertyBag
{
	SkiaSharp.SKBitmap? Image();
	void Image( SkiaSharp.SKBitmap? value );
	bool IsChecked();
	void IsChecked( bool value );
	bool IsPinned();
	void IsPinned( bool value );
	SkiaSharp.SKColor Tint();
	void Tint( SkiaSharp.SKColor value );
	void AddClickedHandler( System.EventHandler handler );
	void RemoveClickedHandler( System.EventHandler handler );
	void AddHoverHandler( System.EventHandler handler );
	void RemoveHoverHandler( System.EventHandler handler );
	void AddPressedHandler( System.EventHandler handler );
	void RemovePressedHandler( System.EventHandler handler );
	void AddReleasedHandler( System.EventHandler handler );
	void RemoveReleasedHandler( System.EventHandler handler );
}
