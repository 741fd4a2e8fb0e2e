/*
 * Runs a half-open index range [from, to) either through Parallel.For, capped at a worker count
 * read from settings, or through a plain loop on the calling thread, and returns the elapsed
 * milliseconds. The second method also checks a cancel callback before each index and can report
 * progress by name.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

internal static partial class ParallelRunner
{
    public static int GetDegreeOfParallelism()
    {
        // Two processors are left free: 8 processors give 6 workers, and 2 or fewer give 1.
        // UseMaximumNumberOfCores raises this to all processors.
        int processorCount = Math.Max(Environment.ProcessorCount - 2, 1); //There is at least one processor, there is no need to use all processors!                           
        if (SceneState.GetSettings().UseMaximumNumberOfCores)
        {
            processorCount = Math.Max(Environment.ProcessorCount, 1);
        }

        return processorCount;
    }

    public static long TimedParallelFor(bool multiThreaded, int from, int to, Action<int, ParallelLoopState> body)
    {
        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        if (multiThreaded)
        {
            ParallelOptions po = new ParallelOptions();
            po.MaxDegreeOfParallelism = GetDegreeOfParallelism();
            System.Threading.Tasks.Parallel.For(from, to, po, body);
        }
        else
        {
            for (int pindex = from; pindex < to; pindex++)
            {
                // The sequential path passes a null ParallelLoopState, so the body must not rely
                // on that argument.
                body(pindex, null);
            }
        }

        stopWatch.Stop();
        return stopWatch.ElapsedMilliseconds;
    }
    
    public static long TimedLoopWithStop(bool multiThreaded, bool showProgress, string name, Func<bool> cancelled, int from, int to, Action<int, ParallelLoopState> body)
    {
        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        if (multiThreaded)
        {
            int numFinished = 0;
            ParallelOptions po = new ParallelOptions();
            po.MaxDegreeOfParallelism = GetDegreeOfParallelism();
            System.Threading.Tasks.Parallel.For(from, to, po, (index, pls) =>
            {
                if (cancelled())
                {
                    // Break stops later indexes from starting, but iterations already running
                    // still finish. Indexes below the break point may still run.
                    pls.Break();
                    return;
                }
                body(index, pls);
                if (showProgress)
                {
                    // The counter is raised atomically because several workers finish at the same
                    // time. Progress is then reported as finished count against to - from.
                    Interlocked.Add(ref numFinished, 1);
                    ProgressReporter.Progress(numFinished, to - from, name);
                }
            });
        }
        else
        {
            for (int pindex = from; pindex < to; pindex++)
            {
                if (cancelled())
                {
                    // Once cancel is seen, the loop ends and the time spent so far is still
                    // returned.
                    break;
                }
                body(pindex, null);
                if (showProgress)
                {
                    // Here the reported value is the absolute index pindex, measured against the
                    // range length to - from.
                    ProgressReporter.Progress(pindex, to - from, name);
                }
            }
        }

        stopWatch.Stop();
        return stopWatch.ElapsedMilliseconds;
    }
}
