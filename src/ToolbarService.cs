using System.Collections.Generic;

/// <summary>
/// A scrolling panel holding child controls in order (ScrollPanel).
/// </summary>
public interface ToolbarService : IPersistable
{
    List<IPersistable> GetChildren();

    void SetChildren(List<IPersistable> value);

    void ResetScrollPosition();

    void ClearItems();

    void AddItem(IPersistable item);
}

/// <summary>
/// The other names the panels use for ToolbarService members.
/// </summary>
public static class ToolbarServiceExtensions
{
    /// <summary>Replaces the children with the one control given and scrolls to the top.</summary>
    public static void SetContent(this ToolbarService panel, object control)
    {
        panel.ClearItems();
        if (control is IPersistable child)
        {
            panel.AddItem(child);
        }
        panel.ResetScrollPosition();
    }
}
