/// <summary>Caller names: Width is the first value (width), Height the second (height).</summary>
public partial struct IntPair
{
	public int Width => First;

	public int Height => Second;
}
