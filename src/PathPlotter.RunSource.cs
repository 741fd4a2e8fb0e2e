/// <summary>
/// PathPlotter as the row source BlockDecoder draws from.
/// </summary>
internal sealed partial class PathPlotter
{
    bool RunSource.IsIndexed() => NextRun();

    int RunSource.GetData() => GetCount();

    int RunSource.GetLength() => GetSecond();

    bool RunSource.MoveNext(IDeviceSession session) => FillNextRow(session);
}
