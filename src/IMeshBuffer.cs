internal interface IMeshBuffer
{
	void SetBitCount( int count );
	void SetRange( int start, int end );
	void Clear();
	int GetLength();
	Vector3Int GetOrigin();
	Vector3Int GetSize();
	int GetBitCount();
	byte[]? GetData();
	void Fill( int index, int value );
	void Translate( int x, int y, int z );
}
