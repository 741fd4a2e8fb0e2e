using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// A list of items of type T with a thumbnail, a caption and detail columns (ThumbnailListView2).
/// </summary>
public interface CommandListView<T>
{
    event EventHandler ItemActivated;

    void AddColumn(int width, string text, bool fill = false);

    void SelectItem(int itemIndex);

    void ClearItems();

    void AddItem(T data, SKBitmap thumbnail, string caption, params string[] badges);

    List<T> SelectedData();
}

/// <summary>
/// The other names the panels use for CommandListView members. The list is a ListView, so its
/// selection and visibility events are the ListView's.
/// </summary>
public static class CommandListViewExtensions
{
    public static List<T> GetSelectedItems<T>(this CommandListView<T> list) => list.SelectedData();

    public static List<T> __n40db8340220bf36ddd88ff15<T>(this CommandListView<T> list) => list.SelectedData();

    public static void __ne2684951dd38c489f701ce17<T>(this CommandListView<T> list, int width, string text, bool checkState = false) => list.AddColumn(width, text, checkState);

    /// <summary>Sets the list's height in pixels.</summary>
    public static void __nd381d0971214c42051cecb61<T>(this CommandListView<T> list, int height) => AsControl(list).Height = height;

    public static void __n5c9f1904328c01d75a454e5e<T>(this CommandListView<T> list) => list.ClearItems();

    public static void __n3f7e1b8c44b78f59c5ba458b<T>(this CommandListView<T> list, T data, SKBitmap thumbnail, string caption, params string[] badges) => list.AddItem(data, thumbnail, caption, badges);

    public static void SetOptions<T>(this CommandListView<T> list, T data, SKBitmap thumbnail, string caption, params string[] badges) => list.AddItem(data, thumbnail, caption, badges);

    public static void SetValue<T>(this CommandListView<T> list, int itemIndex) => list.SelectItem(itemIndex);

    public static void AddItemActivatedHandler<T>(this CommandListView<T> list, EventHandler handler) => list.ItemActivated += handler;

    public static void AddChangedHandler<T>(this CommandListView<T> list, EventHandler handler) => AsListView(list).SelectedIndexChanged += handler;

    public static void AddSelectedItemChangedHandler<T>(this CommandListView<T> list, EventHandler handler) => AsListView(list).SelectedIndexChanged += handler;

    public static void AddShownHandler<T>(this CommandListView<T> list, EventHandler handler) => AsControl(list).VisibleChanged += handler;

    private static Control AsControl<T>(CommandListView<T> list) => (Control)(object)list;

    private static ListView AsListView<T>(CommandListView<T> list) => (ListView)(object)list;
}
