using System;
using System.Threading.Tasks;

/// <summary>
/// Names used by callers for the existing loop helpers.
/// </summary>
internal static partial class ParallelRunner
{
    public static long For(bool multiThreaded, int from, int to, Action<int, ParallelLoopState> body)
    {
        return TimedParallelFor(multiThreaded, from, to, body);
    }

    public static long RunFor(bool multiThreaded, bool showProgress, string name, Func<bool> cancelled, int from, int to, Action<int, ParallelLoopState> body)
    {
        return TimedLoopWithStop(multiThreaded, showProgress, name, cancelled, from, to, body);
    }
}
