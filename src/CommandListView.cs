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

    public static List<T> GetSelectedData<T>(this CommandListView<T> list) => list.SelectedData();

    public static void AddListColumn<T>(this CommandListView<T> list, int width, string text, bool checkState = false) => list.AddColumn(width, text, checkState);

    /// <summary>Sets the list's height in pixels.</summary>
    public static void SetListHeight<T>(this CommandListView<T> list, int height) => AsControl(list).Height = height;

    public static void ClearListItems<T>(this CommandListView<T> list) => list.ClearItems();

    public static void AddListItem<T>(this CommandListView<T> list, T data, SKBitmap thumbnail, string caption, params string[] badges) => list.AddItem(data, thumbnail, caption, badges);

    public static void SetOptions<T>(this CommandListView<T> list, T data, SKBitmap thumbnail, string caption, params string[] badges) => list.AddItem(data, thumbnail, caption, badges);

    public static void SetValue<T>(this CommandListView<T> list, int itemIndex) => list.SelectItem(itemIndex);

    public static void AddItemActivatedHandler<T>(this CommandListView<T> list, EventHandler handler) => list.ItemActivated += handler;

    public static void AddChangedHandler<T>(this CommandListView<T> list, EventHandler handler) => AsListView(list).SelectedIndexChanged += handler;

    public static void AddSelectedItemChangedHandler<T>(this CommandListView<T> list, EventHandler handler) => AsListView(list).SelectedIndexChanged += handler;

    public static void AddShownHandler<T>(this CommandListView<T> list, EventHandler handler) => AsControl(list).VisibleChanged += handler;

    private static Control AsControl<T>(CommandListView<T> list) => (Control)(object)list;

    private static ListView AsListView<T>(CommandListView<T> list) => (ListView)(object)list;
}
