/// <summary>
/// Each getter without arguments is paired with a one-argument setter of the same name, which
/// stands in for a property. Implementations should keep each pair reading back what was set.
/// </summary>
public interface IProfileItem
{
	string Name();
	void Name( string? value );
	System.Collections.Generic.List<CallbackSet>? Entries();
	void Entries( System.Collections.Generic.List<CallbackSet>? value );
	void SetPreviewImage( SkiaSharp.SKBitmap? image );
	SkiaSharp.SKBitmap? GetPreviewImage( int? size );
	System.Type ItemType();
	string Title();
	string Code();
	string Category();
	bool IsEnabled();
	void IsEnabled( bool value );
	bool IsVisible();
	void IsVisible( bool value );
	FCore.fservices.KeyService.FKey Shortcut();
	void Shortcut( FCore.fservices.KeyService.FKey value );
	bool IsSelected();
	void IsSelected( bool value );
	bool IsExpanded();
	void IsExpanded( bool value );
	System.Collections.Generic.List<PreviewItem>? Children();
	void RaiseChanged();
	void RaiseChanged( System.EventArgs? args );
	bool IsLocked();
	void IsLocked( bool value );
	bool IsReadOnly();
	void IsReadOnly( bool value );
	bool IsDirty();
	void IsDirty( bool value );
	void Reset();
}
