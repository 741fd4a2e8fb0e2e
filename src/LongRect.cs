/// <summary>
/// Rectangle held as four 64-bit edge coordinates, set by one constructor.
/// </summary>
internal struct LongRect
{
	public long Left;

	public long Top;

	public long Right;

	public long Bottom;

	public LongRect(long left, long top, long right, long bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}
}
