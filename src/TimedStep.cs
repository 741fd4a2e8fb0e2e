/*
 * Base for reversible steps on an ObjectGroup that can time their own work. A subclass brackets
 * its work with StartTimer and StopTimer. Each stopped timer adds its milliseconds to
 * TotalElapsedMs, and GetSummary reports the step name with that total.
 */
using System.Diagnostics;
using System.Threading;
using FCore.objects;

internal abstract class TimedStep
{
    private string stepName;
    public long TotalElapsedMs;
    private bool timingEnabled;
    
    public abstract void ApplyTo(ObjectGroup group);
    
    public abstract void RevertFrom(ObjectGroup group);
    
    public TimedStep(string name)
    {
        SetStepName(name);
        // Timing starts enabled.
        SetTimingEnabled(true);
    }
    
    public string GetStepName()
    {
        return stepName;
    }

    public void SetStepName(string name)
    {
        stepName = name;
    }

    public bool IsTimingEnabled()
    {
        return timingEnabled;
    }

    public void SetTimingEnabled(bool enabled)
    {
        timingEnabled = enabled;
    }
    
    public virtual Stopwatch StartTimer()
    {
        if (IsTimingEnabled())
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            return stopwatch;
        }
        
        // StopTimer ignores a null timer, so callers can pass it back unchanged.
        return null;
    }
    
    public virtual void StopTimer(Stopwatch stopwatch)
    {
        if (!IsTimingEnabled() || stopwatch == null)
        {
            return;
        }
        
        stopwatch.Stop();
        // Interlocked keeps concurrent stops from losing additions; for example, stops of 30 ms
        // and 45 ms together add 75.
        Interlocked.Add(ref TotalElapsedMs, stopwatch.ElapsedMilliseconds);
    }
    
    public virtual string GetSummary()
    {
        return ListUtil.ToDisplayString(GetStepName()) + EncodedStringTable.LookupString(-2032504182) + TotalElapsedMs.ToString() + EncodedStringTable.LookupString(-2032502315);
    }
}
