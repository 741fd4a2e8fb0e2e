/// <summary>
/// Layer that holds no data: it reports zero memory and has nothing to release on Dispose.
/// </summary>
internal sealed class ChannelData : Layer
{
	public ChannelData(int index, float z, float thickness, string filename = null) : base(index, z, thickness, filename)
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
