/// <summary>
/// Session contract that sets and gets an index, a start to end range, width and height bounds, and
/// a square region given by x, y and one size, and reads the first and last CodeEntry, a capacity
/// and a raw byte buffer.
/// </summary>
internal interface IDeviceSession
{
    void SetIndex(int index);
    void SetRange(int start, int end);
    void Clear();
    int GetIndex();
    CodeEntry GetFirstPoint();
    CodeEntry GetLastPoint();
    int GetCapacity();
    byte[] GetBuffer();
    void SetBounds(int width, int height);
    void SetRegion(int x, int y, int size);
}
