internal interface IImageLoader
{
	SkiaSharp.SKBitmap? LoadImage( string? path );
	SkiaSharp.SKBitmap? LoadImageCached( string? path, bool useCache );
	byte[]? LoadBytes( string? path );
}
