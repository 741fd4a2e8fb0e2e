public interface IIntSettings : IPropertyBag
{
	int Width();
	void Width( int value );
	int Height();
	void Height( int value );
	int Spacing();
	void Spacing( int value );
}
