/// <summary>
/// Reports whether an activity is enabled; enabled by default.
/// </summary>
internal class ActivityGate
{
    /// <summary>
    /// Subclasses override this to report disabled. The base always returns true.
    /// </summary>
    public virtual bool IsEnabled()
    {
        return true;
    }
}
