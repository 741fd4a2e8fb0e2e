/// <summary>
/// The names the platform warnings (AppSettings) use for the analysis results. They follow the
/// order of the same checks in RenderContext's model report: cups, islands, large cross sections,
/// then the island preview flag, all read only while no analysis run is active.
/// </summary>
public sealed partial class SliceAnalysisOverlay
{
    /// <summary>An analysis run is active (IsSlicing).</summary>
    public bool IsRunning => IsSlicing;

    /// <summary>At least one result of an analysis run has been applied.</summary>
    public bool IsComplete() => cups != null || islands != null || largeCrossSections != null;

    public int GetOverhangCount() => GetCupCount();

    public int GetBridgeCount() => GetIslandCount();

    public int GetUnsupportedCount() => GetLargeCrossSectionCount();

    public bool IsBroken() => ShouldShowIslands();
}
