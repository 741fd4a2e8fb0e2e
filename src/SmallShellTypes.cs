/// <summary>Fixed values shared by the export settings.</summary>
internal static class Constants
{
    /// <summary>Suffix of the support file written next to a model when supports are exported separately.</summary>
    public const string FDefaultSuppSuffix = "_supports";
}

/// <summary>The status line of the main window.</summary>
internal static class StatusText
{
    public static void SetText(string text) => AppHost.SetStatus(text);
}

/// <summary>
/// Called between layers of long renders: when the process holds much managed memory, a full
/// collection is run before the next layer.
/// </summary>
internal static class MemoryGuard
{
    /// <summary>Managed memory (bytes) above which Check collects.</summary>
    public static long Limit = 1L << 30;

    public static void Check()
    {
        if (GC.GetTotalMemory(false) > Limit)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}

/// <summary>Kinds of view, as the view mode (LayoutMode) names them.</summary>
internal static class ViewHelper
{
    /// <summary>A view straight along one axis (top, bottom, left, right, front, back).</summary>
    public static bool IsFlatView(LayoutMode mode) =>
        mode == LayoutMode.Top || mode == LayoutMode.Bottom || mode == LayoutMode.Left ||
        mode == LayoutMode.Right || mode == LayoutMode.Front || mode == LayoutMode.Back;

    /// <summary>A flat view seen without perspective.</summary>
    public static bool Is2DView(LayoutMode mode) => IsFlatView(mode);

    public static bool IsOrthographic(LayoutMode mode) => mode == LayoutMode.Orthographic || mode == LayoutMode.Isometric || IsFlatView(mode);
}

/// <summary>Message: the user finished moving or rotating with the gumball.</summary>
internal sealed class ManipulationEnded : IModelItem
{
}

/// <summary>Message: the gumball was reset (its view is hidden).</summary>
internal sealed class GumballReset : IModelItem
{
}
