/// <summary>
/// The names the RenderContext copies of the planar hole fill and join-disjoint commands use
/// (PlanarHoleFillCommand.cs, JoinDisjointMeshCommand2.cs) for the steps the other commands call CanStart,
/// Begin and End.
/// </summary>
internal static partial class Profiler
{
    public static void BeginOperation() => Begin();

    public static void EndOperation() => End();
}
