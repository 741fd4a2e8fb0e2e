using System.Collections.Generic;

/// <summary>
/// A panel holding child controls in order (ContainerPanel).
/// </summary>
public interface ChartSeries : IPersistable
{
    List<IPersistable> GetChildren();

    void SetChildren(List<IPersistable> controls);

    void ClearChildren();

    void AddChild(IPersistable control);
}

/// <summary>
/// The other names the panels use for ChartSeries members.
/// </summary>
public static class ChartSeriesExtensions
{
    public static void Reset(this ChartSeries panel) => panel.ClearChildren();

    public static void ClearItems(this ChartSeries panel) => panel.ClearChildren();

    public static void AddNode(this ChartSeries panel, IPersistable control) => panel.AddChild(control);

    public static void AddItem(this ChartSeries panel, IPersistable control) => panel.AddChild(control);

    /// <summary>Replaces the children with the one control given.</summary>
    public static void SetContent(this ChartSeries panel, object control)
    {
        panel.ClearChildren();
        if (control is IPersistable child)
        {
            panel.AddChild(child);
        }
        // A settings tree item's page (TreeCommandBase.GetResource) is an IToolItem: shown, not tracked.
        else if (control is IToolItem page && panel is ContainerPanel container)
        {
            container.AddChild(page);
        }
    }
}
