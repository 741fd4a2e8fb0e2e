using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// A list of image tiles (machines, profiles) whose items carry a tag object.
/// </summary>
public interface IListItemHost
{
    void AddItem(string text, SKBitmap image, string tooltip = null, object tag = null);

    /// <summary>
    /// Handler for a double-clicked item; the sender is the item's tag.
    /// </summary>
    void AddItemActivated(EventHandler handler);

    void AddSelectionChanged(EventHandler handler);

    /// <summary>
    /// Tags of the selected items.
    /// </summary>
    List<object> GetSelectedItems();

    List<object> GetSelectedTags();

    /// <summary>
    /// Removes every item.
    /// </summary>
    void Reset();

    void SetActive(bool value);
}
