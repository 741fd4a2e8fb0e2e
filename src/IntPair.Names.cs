/// <summary>Caller names: acce is the first value (width), accf the second (height).</summary>
public partial struct IntPair
{
	public int Width => First;

	public int Height => Second;
}
