/// <summary>
/// Some reads share a return type, such as ReadFlag and ReadBool, or ReadInt16 and ReadShort. They
/// are separate members, so an implementation is free to encode them differently.
/// </summary>
public interface IItemCollection
{
	string? Code();
	void Code( string value );
	IPrinterControl History();
	bool HasChanges();
	void AddItems( System.Collections.Generic.List<IProfileItem> items, string? source, string? target );
	void MoveItems( System.Collections.Generic.List<IProfileItem> items, string? source, string? target );
	void RemoveItems( System.Collections.Generic.List<IProfileItem> items, string? source );
	void SetModified( bool value );
	nint Handle();
	void AddItemAddedHandler( System.EventHandler? handler );
	void RemoveItemAddedHandler( System.EventHandler? handler );
	void AddItemRemovedHandler( System.EventHandler? handler );
	void RemoveItemRemovedHandler( System.EventHandler? handler );
	void AddSelectionChangedHandler( System.EventHandler? handler );
	void RemoveSelectionChangedHandler( System.EventHandler? handler );
	void AddItemsChangedHandler( System.EventHandler? handler );
	void RemoveItemsChangedHandler( System.EventHandler? handler );
	void SelectItems( System.Collections.Generic.List<IProfileItem> items );
	void DeselectItems( System.Collections.Generic.List<IProfileItem> items );
	void ToggleItems( System.Collections.Generic.List<IProfileItem> items );
	/// <summary>
	/// SwapItems, MoveItem and ReorderItem all take index pairs. Valid indices run from 0 to
	/// GetCount() minus 1.
	/// </summary>
	void SwapItems( int first, int second );
	void MoveItem( int from, int to );
	void ReorderItem( int from, int to );
	void Clear();
	void RemoveAt( int index );
	int GetCount();
	void ApplyStyle( CursorKind cursor );
	void SetImage( SkiaSharp.SKBitmap? image );
	void OpenKind( ItemKind2 kind, bool show, bool focus );
	void CreateItem( ItemKind2 kind, ISceneNode? node, System.Type type, string name, bool visible, bool enabled, bool selected );
	void ConfigureItem( ItemKind2 kind, ISceneNode node );
	void SelectItem( IProfileItem? item );
	void RenameItem( ItemKind2 kind, string? name );
	void SetIcon( ItemKind2 kind, SkiaSharp.SKBitmap? icon );
	bool CanRemove( ItemKind2 kind );
	void CloseKind( ItemKind2 kind );
	void InvokeAction( System.Action? action );
	void Refresh();
	/// <summary>Ends the layout pause Refresh began.</summary>
	void EndRefresh();
	void Invalidate();
	void Close();
}
