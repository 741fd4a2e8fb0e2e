internal struct Vector3Int
{
	public int X;
	public int Y;
	public int Z;
}
