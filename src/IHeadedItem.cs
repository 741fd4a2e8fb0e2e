public interface IHeadedItem : IPropertyBag
{
	string? Heading();
	void Heading( string? value );
}
