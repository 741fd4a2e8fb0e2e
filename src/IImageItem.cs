public interface IImageItem : IPropertyBag
{
	void AddClickedHandler( System.EventHandler? handler );
	void RemoveClickedHandler( System.EventHandler? handler );
	string? Heading();
	void Heading( string? value );
	void SetImage( SkiaSharp.SKBitmap? image );
	void Activate( ItemEventArgs? args );
	void Deactivate( ItemEventArgs? args );
}
