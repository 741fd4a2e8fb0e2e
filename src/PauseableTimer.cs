/*
 * Measures milliseconds from Environment.TickCount relative to baseTick, and can freeze that
 * measurement. While frozenTick is non-zero, elapsed time is measured against that fixed tick
 * instead of the current one. Zero in frozenTick means "not frozen", and Start bumps a zero tick
 * to 1 so a freeze is never lost. For example, with baseTick 1000, Start at 1500 holds the elapsed
 * time at 500. Calling Stop at 1800 sets baseTick to 1800 - 500 = 1300, so the elapsed time
 * continues from 500.
 */
using System;
internal sealed class PauseableTimer
{
    private int frozenTick;
    private int baseTick = Environment.TickCount;
    
    public PauseableTimer(bool running = true)
    {
        if (!running)
        {
            Start();
        }
    }
    
    public int GetElapsed()
    {
        var now = (frozenTick != 0) ? frozenTick : Environment.TickCount;
        return now - baseTick;
    }
    
    public void SetElapsed(int elapsed)
    {
        baseTick = ((frozenTick != 0) ? frozenTick : Environment.TickCount) - elapsed;
    }
    
    public int Lap()
    {
        var elapsed = GetElapsed();
        if (IsRunning())
        {
            baseTick = Environment.TickCount;
        }
        else
        {
            baseTick += elapsed;
        }
        frozenTick = 0;
        return elapsed;
    }
    
    public bool IsRunning()
    {
        return frozenTick != 0;
    }
    
    public bool Start()
    {
        if (frozenTick != 0)
        {
            return false;
        }
        frozenTick = Environment.TickCount;
        if (frozenTick == 0)
        {
            ++frozenTick;
        }
        return true;
    }
    
    public bool Stop()
    {
        if (frozenTick == 0)
        {
            return false;
        }
        baseTick = Environment.TickCount - (frozenTick - baseTick);
        frozenTick = 0;
        return true;
    }
    
    public int TryTakeTicks(int ticks)
    {
        int marker = 0;
        var elapsed = GetElapsed();
        // The unsigned comparison treats a negative elapsed value as very large, so it never
        // returns 0 early for a positive ticks value.
        if ((uint) elapsed < (uint) ticks)
        {
            return 0;
        }
        if (IsRunning())
        {
            // Setting both fields to the same value makes the elapsed time 0 while staying frozen.
            // The OR with 1 keeps frozenTick non-zero.
            marker = (baseTick | 1);
            baseTick = marker;
            frozenTick = marker;
        }
        else
        {
            baseTick += elapsed;
        }
        return elapsed;
    }
}
