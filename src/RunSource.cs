/// <summary>
/// Source of coverage rows for BlockDecoder: IsIndexed prepares the sweep and tells whether there
/// is anything to draw, GetData and GetLength give the first and last pixel column, and MoveNext
/// fills the session with the next row's spans until no row is left.
/// </summary>
internal interface RunSource
{
    bool IsIndexed();

    int GetData();

    int GetLength();

    bool MoveNext(IDeviceSession session);
}

/// <summary>
/// The names BlockDecoder and the rasterizers use for IDeviceSession members.
/// </summary>
internal static class DeviceSessionExtensions
{
    /// <summary>Prepares the session for spans between columns start and end.</summary>
    public static void Initialize(this IDeviceSession session, int start, int end) => session.SetRange(start, end);

    /// <summary>Starts reading the row's spans and returns the first.</summary>
    public static CodeEntry GetFirstEntry(this IDeviceSession session) => session.GetFirstPoint();

    /// <summary>Adds a run of length pixels from x that share one coverage value.</summary>
    public static void SetSpan(this IDeviceSession session, int x, int length, int coverage) => session.SetRegion(x, length, coverage);
}
