public interface IColorItem : IPropertyBag
{
	string? Heading();
	void Heading( string? value );
	bool IsHighlighted();
	void IsHighlighted( bool value );
	SkiaSharp.SKColor Color();
	void Color( SkiaSharp.SKColor value );
	void SetCategory( ItemKind kind );
}
