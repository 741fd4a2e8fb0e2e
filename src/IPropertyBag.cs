public interface IPropertyBag
{
	string? Label();
	void Label( string? value );
	string? Tag();
	void Tag( string? value );
	bool IsActive();
	void IsActive( bool value );
	int Priority();
	void Priority( int value );
	int Order();
	void Order( int value );
	bool IsLocked();
	void IsLocked( bool value );
	int Weight();
	void Weight( int value );
	int Depth();
	void Depth( int value );
	int Index();
	void Index( int value );
	object? Data();
	void Data( object? value );
	int Rank();
	void Rank( int value );
}
