public interface IDescribedContainer : IContainerItem, IPropertyBag
{
	string? Subtitle();
	void Subtitle( string? value );
	string? Footer();
	void Footer( string? value );
	/// <summary>
	/// This is the only member in these contracts declared as a C# property instead of a getter and
	/// setter method pair.
	/// </summary>
	System.Type ContentType { get; set; }
	void Refresh();
}
