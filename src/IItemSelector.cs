using System;
using System.Collections.Generic;

/// <summary>
/// A selection button for picking items of type T in the 3D view (ItemSelectorControl): clicking it
/// starts selecting (Confirmed); while selecting (locked) the button cancels (Cancelled) and the
/// icon finishes (Unlocked); with items picked the icon clears them (Cleared).
/// </summary>
public interface IItemSelector<T> : IPersistable
{
    event EventHandler Cancelled;

    event EventHandler Cleared;

    event EventHandler Confirmed;

    event EventHandler Unlocked;

    List<T> Items { get; set; }

    /// <summary>Locked while the user is selecting in the view.</summary>
    void SetLocked(bool isLocked);

    void ClearItems();

    bool HasItems();
}

/// <summary>
/// The other names the tools use for IItemSelector members.
/// </summary>
public static class IItemSelectorExtensions
{
    public static void SetSelecting<T>(this IItemSelector<T> selector, bool selecting) => selector.SetLocked(selecting);

    public static void SetSelectorLocked<T>(this IItemSelector<T> selector, bool a) => selector.SetLocked(a);

    public static List<T> GetItems<T>(this IItemSelector<T> selector) => selector.Items;

    public static void SetItems<T>(this IItemSelector<T> selector, List<T> items) => selector.Items = items ?? new List<T>();

    public static bool HasPickedItems<T>(this IItemSelector<T> selector) => selector.HasItems();

    public static void ClearPickedItems<T>(this IItemSelector<T> selector) => selector.ClearItems();

    public static void AddSelectClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Confirmed += handler;

    public static void AddConfirmClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Unlocked += handler;

    public static void AddClearClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cleared += handler;

    public static void AddCancelClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cancelled += handler;

    public static void AddConfirmedHandler<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Confirmed += handler;

    public static void AddUnlockedHandler<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Unlocked += handler;

    public static void AddClearedHandler<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cleared += handler;

    public static void AddCancelledHandler<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cancelled += handler;
}
