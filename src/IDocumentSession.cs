/// <summary>
/// This is IDisposable, so whoever opens a session owns it and must dispose it.
/// </summary>
public interface IDocumentSession : System.IDisposable
{
	string? Path();
	void Path( string value );
	int Revision();
	void Revision( int value );
	bool IsOpen();
	string? Code();
	void Code( string value );
	void SaveRecords( System.Collections.Generic.List<ExportFileName> records, bool overwrite );
	void Rename( string oldName, string newName );
	bool IsDirty();
	string Owner();
}
