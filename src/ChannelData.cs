/// <summary>
/// Layer that holds no data of its own and reports a memory size of zero.
/// </summary>
internal sealed class ChannelData : Layer
{
	public ChannelData(int lnr, float zpos, float tn, string nfile = null)
		: base(lnr, zpos, tn, nfile)
	{
	}

	public override long GetMemorySize()
	{
		return 0L;
	}

	public override void Dispose()
	{
	}
}
