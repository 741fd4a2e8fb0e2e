/// <summary>
/// Measures elapsed milliseconds against Environment.TickCount and can be paused and resumed; a
/// pausedAt of zero means running, so Pause stores 1 when the tick count is exactly zero. While
/// paused, elapsed time stays frozen at the pause tick, and Resume moves startTick forward by the
/// paused span so that span is not counted.
/// </summary>
internal sealed class PausableTimer
{
    private int pausedAt;
    private int startTick = System.Environment.TickCount;
    public PausableTimer(bool running = true)
    {
        if (!running)
        {
            Pause();
        }
    }

    public int GetElapsed()
    {
        // Integer subtraction wraps around, so the difference stays correct when TickCount crosses
        // from positive to negative.
        int now = pausedAt != 0 ? pausedAt : System.Environment.TickCount;
        return now - startTick;
    }

    public void SetElapsed(int elapsed)
    {
        startTick = (pausedAt != 0 ? pausedAt : System.Environment.TickCount) - elapsed;
    }

    public int Restart()
    {
        int a = GetElapsed();
        if (IsPaused())
        {
            startTick = System.Environment.TickCount;
        }
        else
        {
            startTick += a;
        }
        pausedAt = 0;
        return a;
    }

    public bool IsPaused()
    {
        return pausedAt != 0;
    }

    public bool Pause()
    {
        if (pausedAt != 0) { return false; }
        pausedAt = System.Environment.TickCount;
        if (pausedAt == 0)
        {
            pausedAt++;
        }
        return true;
    }

    public bool Resume()
    {
        if (pausedAt == 0) { return false; }
        startTick = System.Environment.TickCount - (pausedAt - startTick);
        pausedAt = 0;
        return true;
    }

    public int TakeElapsedAtLeast(int minimum)
    {
        int d = GetElapsed();
        // Nothing is taken until at least minimum ms have passed: with minimum 500 and 320 elapsed
        // it returns 0 and leaves the timer as it is.
        if ((uint)d < (uint)minimum)
        {
            return 0;
        }
        if (IsPaused())
        {
            int value = startTick | 1;
            startTick = value;
            pausedAt = value;
        }
        else
        {
            startTick += d;
        }
        return d;
    }
}
