public interface IImageToggle : ICaptionedItem, IPropertyBag
{
	bool IsChecked();
	void IsChecked( bool value );
	void SetImage( SkiaSharp.SKBitmap? image );
	void AddLoadedHandler( System.EventHandler handler );
	void RemoveLoadedHandler( System.EventHandler handler );
	bool IsReady();
	void AddFocusHandler( System.EventHandler handler );
	void RemoveFocusHandler( System.EventHandler handler );
	void AddBlurHandler( System.EventHandler handler );
	void RemoveBlurHandler( System.EventHandler handler );
	void Flush();
}
