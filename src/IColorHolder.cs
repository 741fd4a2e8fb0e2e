public interface IColorHolder : IPropertyBag
{
	SkiaSharp.SKColor Tint();
	void Tint( SkiaSharp.SKColor value );
}
