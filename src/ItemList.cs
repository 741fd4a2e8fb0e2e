using System.Collections.Generic;

/// <summary>
/// Data Class for Items in TreeView Control
/// </summary>
internal sealed class ItemList
{
    /// <summary>
    /// The list is public and created up front, so callers add items to it directly and it is never
    /// null.
    /// </summary>
    public List<ListElement> items = new List<ListElement>();
    private string title;
    public string GetTitle() { return title; }
    public void SetTitle(string text) { title = text; }
}
