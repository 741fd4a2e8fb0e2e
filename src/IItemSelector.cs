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

    public static void __n2195e165d1824eb5db4024c1<T>(this IItemSelector<T> selector, bool a) => selector.SetLocked(a);

    public static List<T> __n5a7ae1006433c10bbc057c7c<T>(this IItemSelector<T> selector) => selector.Items;

    public static void __n4de83bbbe87285b488497751<T>(this IItemSelector<T> selector, List<T> items) => selector.Items = items ?? new List<T>();

    public static bool __n1e622155d7ac6b289136c127<T>(this IItemSelector<T> selector) => selector.HasItems();

    public static void __n6a23ac8ab4ce91d9497b4937<T>(this IItemSelector<T> selector) => selector.ClearItems();

    public static void AddSelectClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Confirmed += handler;

    public static void AddConfirmClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Unlocked += handler;

    public static void AddClearClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cleared += handler;

    public static void AddCancelClicked<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cancelled += handler;

    public static void __nfb78a74016666a2393756b48<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Confirmed += handler;

    public static void __n26010b08e63cab79003a5e1a<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Unlocked += handler;

    public static void __ndbe2bc840282d34b40efc568<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cleared += handler;

    public static void __n13fef1d45a8b69e289adb60f<T>(this IItemSelector<T> selector, EventHandler handler) => selector.Cancelled += handler;
}
