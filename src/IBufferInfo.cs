/// <summary>
/// Reports an int size, a byte payload and a long position.
/// </summary>
internal interface IBufferInfo
{
    int GetSize();

    byte[] GetPayload();

    long GetPosition();
}
