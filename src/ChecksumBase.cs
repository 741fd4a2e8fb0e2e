/// <summary>
/// Abstract base whose single member, ReadByte, each subclass implements to return one byte per
/// call.
/// </summary>
internal abstract class ChecksumBase
{
    public abstract byte ReadByte();
}
