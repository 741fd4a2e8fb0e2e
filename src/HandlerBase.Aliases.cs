/// <summary>
/// The obfuscated accessor names the layer pipeline uses, in field order: the name (GetName/SetName) and
/// the enabled flag (IsEnabled/SetEnabled), which for layer steps says whether the step may run on several
/// layers at once.
/// </summary>
public abstract partial class HandlerBase
{
    /// <summary>Marks whether the step may run on several layers in parallel.</summary>
    public void EnableToolStatisticsPanel(bool value) => SetEnabled(value);
}
