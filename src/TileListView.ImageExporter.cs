using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// The tile list as the toolkit's image list (IImageExporter, built by ToolkitElementFactory.CreateOrdinal):
/// AddImage adds a tile, Loaded is a selection change, Saved a double click on a tile, GetTags the
/// tags of the selected tiles.
/// </summary>
public sealed partial class TileListView : IImageExporter
{
    private string tileHelpText;
    private int tileIndex;
    private int tileRank;

    void IImageExporter.AddImage(string name, SKBitmap bitmap, string caption, object tag) => AddItem(name, bitmap, caption, tag);

    void IImageExporter.Clear() => ClearItems();

    void IImageExporter.AddLoadedHandler(EventHandler handler) => AddSelectionChangedHandler(handler);

    void IImageExporter.RemoveLoadedHandler(EventHandler handler) => RemoveSelectionChangedHandler(handler);

    void IImageExporter.AddSavedHandler(EventHandler handler) => AddItemDoubleClickHandler(handler);

    void IImageExporter.RemoveSavedHandler(EventHandler handler) => RemoveItemDoubleClickHandler(handler);

    List<object> IImageExporter.GetTags() => SelectedTags();

    string IPropertyBag.Label() => Name;
    void IPropertyBag.Label(string value) => Name = value ?? string.Empty;
    string IPropertyBag.Tag() => tileHelpText;
    void IPropertyBag.Tag(string value) => tileHelpText = value;
    bool IPropertyBag.IsActive() => Enabled;
    void IPropertyBag.IsActive(bool value) => Enabled = value;
    int IPropertyBag.Priority() => Height;
    void IPropertyBag.Priority(int value) => Height = value;
    int IPropertyBag.Order() => Width;
    void IPropertyBag.Order(int value) => Width = value;
    bool IPropertyBag.IsLocked() => Visible;
    void IPropertyBag.IsLocked(bool value) => Visible = value;
    int IPropertyBag.Weight() => Location.X;
    void IPropertyBag.Weight(int value) => Location = new System.Drawing.Point(value, Location.Y);
    int IPropertyBag.Depth() => Location.Y;
    void IPropertyBag.Depth(int value) => Location = new System.Drawing.Point(Location.X, value);
    int IPropertyBag.Index() => tileIndex;
    void IPropertyBag.Index(int value) => tileIndex = value;
    object IPropertyBag.Data() => base.Tag;
    void IPropertyBag.Data(object value) => base.Tag = value;
    int IPropertyBag.Rank() => tileRank;
    void IPropertyBag.Rank(int value) => tileRank = value;
}
