/*
 * Packs bytes tagged with integer codes into a shared buffer and groups them into entries of code,
 * buffer offset and count. SetBounds adds single bytes with a positive count, and AddRun adds a
 * run of codes sharing one byte with a negative count. Prepare or Clear resets the state. Entries
 * are read back in order from index 1 with GetFirstPoint followed by GetLastPoint.
 */
using System;

internal sealed class LzEncoder : IDeviceSession {

    private int _lastCode;
    private int _index;
    private byte[] _buffer;
    private int _bufferLength;
    private CodeEntry[] _entries;
    private int _entryIndex;
    private int _readIndex;

    public LzEncoder() {
        this._lastCode = 0x7FFFFFF0;
        this._buffer = new byte[1000];
        this._entries = new CodeEntry[1000];
    }
    /// <summary>
    /// Returns the entry at the read cursor and advances it. Valid entries run from 1 to
    /// GetIndex().
    /// </summary>
    public CodeEntry GetLastPoint() {
        this._readIndex++;
        return this._entries[this._readIndex - 1];
    }
    public void Prepare(int from, int to) {
        // For example, from 10 to 19 gives 12 slots. The arrays only grow, and growing them
        // discards their old contents.
        int difference = to - from + 3;
        if (difference > this._entries.Length) {
            this._entries = new CodeEntry[difference];
            this._buffer = new byte[difference];
        }
        this._lastCode = 0x7FFFFFF0;
        this._bufferLength = 0;
        this._entryIndex = 0;
        // Entry 0 has Count 0, which fails both the Count > 0 and Count < 0 tests, so the first
        // add after a reset always opens entry 1.
        this._entries[this._entryIndex].Count = 0;
    }
    public void SetBounds(int c, int value) {
        this._buffer[this._bufferLength] = (byte)value;
        // For example, SetBounds(5,a) then SetBounds(6,b) make one entry with Code 5, Offset 0 and
        // Count 2. SetBounds(8,c) then opens a new entry, because 8 is not 7.
        if (((c == (this._lastCode + 1)) && (this._entries[this._entryIndex].Count > 0))) {
            this._entries[this._entryIndex].Count++;
        } else {
            this._entryIndex++;
            this._entries[this._entryIndex].Offset = this._bufferLength;
            this._entries[this._entryIndex].Code = c;
            this._entries[this._entryIndex].Count = 1;
        }
        this._lastCode = c;
        this._bufferLength++;
    }
    public void AddRun(int c, int d, int value) {
        // A run merges into the previous run only when its codes continue and its byte equals that
        // run's stored byte. For example, AddRun(3,4,v) then AddRun(7,2,v) give Code 3, Count -6
        // and one stored byte.
        if (((c == (this._lastCode + 1)) && (this._entries[this._entryIndex].Count < 0)) && ((byte)value == this._buffer[this._entries[this._entryIndex].Offset])) {
            this._entries[this._entryIndex].Count -= d;
        } else {
            this._buffer[this._bufferLength] = (byte)value;
            this._entryIndex++;
            this._entries[this._entryIndex].Offset = this._bufferLength;
            this._bufferLength++;
            this._entries[this._entryIndex].Code = c;
            this._entries[this._entryIndex].Count = -d;
        }
        // This is the run's last code, for example 3+4-1 = 6.
        this._lastCode = (c + d) - 1;
    }
    public void SetIndex(int width) {
        this._index = width;
    }
    public void Clear() {
        this._lastCode = 0x7FFFFFF0;
        this._bufferLength = 0;
        this._entryIndex = 0;
        this._entries[this._entryIndex].Count = 0;
    }
    public int GetCapacity() {
        return this._index;
    }
    public int GetIndex() {
        return this._entryIndex;
    }
    public CodeEntry GetFirstPoint() {
        this._readIndex = 1;
        return this.GetLastPoint();
    }
    public byte[] GetBuffer() {
        return this._buffer;
    }

    // IDeviceSession names for the members above.
    public void SetRange(int start, int end) => Prepare(start, end);
    public void SetRegion(int x, int y, int size) => AddRun(x, y, size);
}
