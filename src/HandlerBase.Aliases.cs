/// <summary>
/// The name the layer pipeline uses for SetEnabled: for layer steps the enabled flag says whether the
/// step may run on several layers at once.
/// </summary>
public abstract partial class HandlerBase
{
    /// <summary>Marks whether the step may run on several layers in parallel.</summary>
    public void EnableToolStatisticsPanel(bool value) => SetEnabled(value);
}
