public interface ICaptionedItem : IPropertyBag
{
	string? Caption();
	void Caption( string? value );
	void SetValue( object? value );
	object? GetValue();
	bool IsEnabled();
	void IsEnabled( bool value );
}
