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
	void Invalidate();
	void Close();
}
internal interface IEntityProvider
{
	System.Collections.Generic.IEnumerable<Mesh> Entries();
	System.Collections.Generic.IEnumerable<Mesh> ActiveEntries();
	System.Collections.Generic.IEnumerable<Mesh> PendingEntries();
	void Initialize();
	Mesh CurrentEntry();
	System.Collections.Generic.IEnumerable<ChildItem> ValueEntries();
	System.Guid Identifier();
}
public interface ICaptionedItem : IPropertyBag
{
	string? Caption();
	void Caption( string? value );
	void SetValue( object? value );
	object? GetValue();
	bool IsEnabled();
	void IsEnabled( bool value );
}
/// <summary>
/// Unknown is 0, so default(LicenseLevel) is Unknown rather than any granted level.
/// </summary>
internal enum LicenseLevel
{
	Unknown = 0,
	Hobby = 1,
	Commercial = 2,
	Industrial = 3,
	Server = 4,
	Educational = 5,
	Development = 6,
	Free = 7
}
public interface IHeadedItem : IPropertyBag
{
	string? Heading();
	void Heading( string? value );
}
internal interface ILifecycle
{
	void Begin();
	void Finish();
	void Suspend();
}
internal interface IMeshSplitter
{
	System.Tuple<BoundingBox,BoundingBox> SplitMesh( RenderContext context );
}
public interface IContainerItem : IPropertyBag
{
	System.Collections.Generic.List<IPropertyBag?>? Items();
	void Items( System.Collections.Generic.List<IPropertyBag?>? value );
}
public interface IPropertyBag
{
	string? Label();
	void Label( string? value );
	string? Tag();
	void Tag( string? value );
	bool IsActive();
	void IsActive( bool value );
	int Priority();
	void Priority( int value );
	int Order();
	void Order( int value );
	bool IsLocked();
	void IsLocked( bool value );
	int Weight();
	void Weight( int value );
	int Depth();
	void Depth( int value );
	int Index();
	void Index( int value );
	object? Data();
	void Data( object? value );
	int Rank();
	void Rank( int value );
}
internal struct Vector3Int
{
	public int X;
	public int Y;
	public int Z;
}
public interface IColorItem : IPropertyBag
{
	string? Heading();
	void Heading( string? value );
	bool IsHighlighted();
	void IsHighlighted( bool value );
	SkiaSharp.SKColor Color();
	void Color( SkiaSharp.SKColor value );
	void SetCategory( ItemKind kind );
}
internal interface IImageLoader
{
	SkiaSharp.SKBitmap? LoadImage( string? path );
	SkiaSharp.SKBitmap? LoadImageCached( string? path, bool useCache );
	byte[]? LoadBytes( string? path );
}
public enum ShaderType
{
	/// <summary>
	/// These are the OpenGL shader type constants that OpenTK uses, so a value can be cast straight
	/// to or from the library's own enum. Changing a number breaks that match.
	/// </summary>
	FragmentShader = 35632,
	VertexShader = 35633,
	/// <summary>
	/// GeometryShader and GeometryShaderExt share 36313. Enum.ToString on that value may give
	/// either name, so compare values, not names.
	/// </summary>
	GeometryShader = 36313,
	GeometryShaderExt = 36313,
	TessEvaluationShader = 36487,
	TessControlShader = 36488,
	ComputeShader = 37305
}
internal interface ILogger
{
	void Log( string message, string? caption );
	void Log( string message );
	void Log( string message, string caption, ItemKind kind );
	void Log( string message, bool flag );
	bool TryLog( string message, string caption );
	bool TryLog( string message, string caption, ItemKind kind );
	bool? Confirm( string message, string caption );
	void Warn( string message );
	void Warn( string message, string caption );
	void Trace( string message );
	void Notify( string message );
	void LogException( System.Exception exception, string message, string caption );
	void LogWithFlag( string message, bool flag );
}
public interface IImageItem : IPropertyBag
{
	void AddClickedHandler( System.EventHandler? handler );
	void RemoveClickedHandler( System.EventHandler? handler );
	string? Heading();
	void Heading( string? value );
	void SetImage( SkiaSharp.SKBitmap? image );
	void Activate( ItemEventArgs? args );
	void Deactivate( ItemEventArgs? args );
}
public interface IIntSettings : IPropertyBag
{
	int Width();
	void Width( int value );
	int Height();
	void Height( int value );
	int Spacing();
	void Spacing( int value );
}
public interface IControlHandle
{
	void Start();
	void Stop();
	void Pause();
	string? Title();
	string? Subtitle();
}
internal interface IKeyMapper
{
	FCore.fservices.KeyService.FKey CreateKey( int keyCode, bool control, bool shift, bool alt, bool windows );
	object ResolveKey( FCore.fservices.KeyService.FKey key );
}
/// <summary>
/// This is IDisposable, so whoever opens a session owns it and must dispose it.
/// </summary>
public interface IDocumentSession : System.IDisposable
{
	string? Path();
	void Path( string value );
	int Revision();
	void Revision( int value );
	bool IsOpen();
	string? Code();
	void Code( string value );
	void SaveRecords( System.Collections.Generic.List<ExportFileName> records, bool overwrite );
	void Rename( string oldName, string newName );
	bool IsDirty();
	string Owner();
}
/// <summary>
/// Values are the codes glGetError reports. Several names share a value (1286 three times, 32817
/// twice), so ToString and Enum.GetName cannot tell the aliases apart.
/// </summary>
public enum GlError
{
	/// <summary>
	/// NoError is 0, so default(GlError) reads as no error.
	/// </summary>
	NoError = 0,
	InvalidEnum = 1280,
	InvalidValue = 1281,
	InvalidOperation = 1282,
	StackOverflow = 1283,
	StackUnderflow = 1284,
	OutOfMemory = 1285,
	InvalidFramebufferOperation = 1286,
	InvalidFramebufferOperationExt = 1286,
	InvalidFramebufferOperationOes = 1286,
	TableTooLarge = 32817,
	TableTooLargeExt = 32817,
	TextureTooLargeExt = 32869
}
public interface ITreeNodeContainer : IPropertyBag
{
	System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeNode>? Nodes();
	void Nodes( System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeNode>? value );
	void AddNode( FTreeListObjects.FTreeNode node );
	void RemoveNode( FTreeListObjects.FTreeNode node );
	void ClearNodes();
}
internal struct TextureCoord
{
	public float U;
	public float V;
}
public interface IScalableItem : ICaptionedItem, IPropertyBag
{
	int Level();
	void Level( int value );
	int Offset();
	void Offset( int value );
	int Scale();
	void Scale( int value );
	int Step();
	void Step( int value );
	string? Hint();
	void Hint( string? value );
	void AddScaleChangedHandler( System.EventHandler handler );
	void RemoveScaleChangedHandler( System.EventHandler handler );
	void SetLevel( int level );
	bool IsReady();
	void AddFocusHandler( System.EventHandler handler );
	void RemoveFocusHandler( System.EventHandler handler );
	void AddBlurHandler( System.EventHandler handler );
	void RemoveBlurHandler( System.EventHandler handler );
	void Flush();
}
public interface IImageStyle : IPropertyBag
{
	SkiaSharp.SKBitmap? Image();
	void Image( SkiaSharp.SKBitmap? value );
	bool IsChecked();
	void IsChecked( bool value );
	bool IsPinned();
	void IsPinned( bool value );
	SkiaSharp.SKColor Tint();
	void Tint( SkiaSharp.SKColor value );
	void AddClickedHandler( System.EventHandler handler );
	void RemoveClickedHandler( System.EventHandler handler );
	void AddHoverHandler( System.EventHandler handler );
	void RemoveHoverHandler( System.EventHandler handler );
	void AddPressedHandler( System.EventHandler handler );
	void RemovePressedHandler( System.EventHandler handler );
	void AddReleasedHandler( System.EventHandler handler );
	void RemoveReleasedHandler( System.EventHandler handler );
}
internal abstract class MachineLocator
{
	/// <summary>
	/// The result is nullable and the out values report the outcome. Callers should check found
	/// before using the returned machine.
	/// </summary>
	public virtual FCore.pelleria.Machine? FindMachine( string? name, out bool found, out string? message ) => __n4b141bfbf220d0f8babc0578( name, out found, out message );

	// FindMachine under the names the machine readers override, each reader one of them; finds nothing by default.
	public virtual FCore.pelleria.Machine? __n4b141bfbf220d0f8babc0578( string? name, out bool found, out string? message ) => LoadMachine( name, out found, out message );

	public virtual FCore.pelleria.Machine? LoadMachine( string? name, out bool found, out string? message ) => ImportFile( name, out found, out message );

	public virtual FCore.pelleria.Machine? ImportFile( string? name, out bool found, out string? message )
	{
		found = false;
		message = null;
		return null;
	}
}
internal interface IItemStepper
{
	bool HasNext();
	object? Current();
	void Advance();
}
internal interface IMeshBuffer
{
	void SetBitCount( int count );
	void SetRange( int start, int end );
	void Clear();
	int GetLength();
	Vector3Int GetOrigin();
	Vector3Int GetSize();
	int GetBitCount();
	byte[]? GetData();
	void Fill( int index, int value );
	void Translate( int x, int y, int z );
}
internal interface IStepperProvider
{
	IItemStepper? CreateStepper();
}
public interface IFloatItem : ICaptionedItem, IPropertyBag
{
	float Ratio();
	void Ratio( float value );
	float Ceiling();
	void Ceiling( float value );
	float Floor();
	void Floor( float value );
	int Precision();
	void Precision( int value );
	float Step();
	void Step( float value );
	string? Hint();
	void Hint( string? value );
	void AddScaleChangedHandler( System.EventHandler handler );
	void RemoveScaleChangedHandler( System.EventHandler handler );
	void SetLevel( int level );
	void SetTint( SkiaSharp.SKColor color );
	bool IsReady();
	void AddFocusHandler( System.EventHandler handler );
	void RemoveFocusHandler( System.EventHandler handler );
	void AddBlurHandler( System.EventHandler handler );
	void RemoveBlurHandler( System.EventHandler handler );
	void Flush();
}
internal abstract class ActionHandlerBase : HandlerBase
{
	protected ActionHandlerBase( string name ) : base( name ) { }

	// Handlers made without a name (DefaultModifier, NullProcessor) keep an empty one.
	protected ActionHandlerBase() : base( string.Empty ) { }

	public abstract void HandleAction( Layer? layer );
}
internal interface IFinishable
{
	void Finish();
}
public interface ITreeItemCollection : IPropertyBag
{
	System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeItem>? Items();
	void Items( System.Collections.ObjectModel.ObservableCollection<FTreeListObjects.FTreeItem>? value );
	FTreeListObjects.FTreeItem? SelectedItem();
	void SelectedItem( FTreeListObjects.FTreeItem? value );
	void AddSelectionChangedHandler( System.EventHandler handler );
	void RemoveSelectionChangedHandler( System.EventHandler handler );
	void AddExpandedHandler( System.EventHandler handler );
	void RemoveExpandedHandler( System.EventHandler handler );
	void AddItem( FTreeListObjects.FTreeItem? item );
	void InsertItem( FTreeListObjects.FTreeItem item, FTreeListObjects.FTreeItem? parent );
	void RemoveItem( FTreeListObjects.FTreeItem? item );
	void ExpandItem( FTreeListObjects.FTreeItem? item );
	void CollapseItem( FTreeListObjects.FTreeItem? item );
}
/// <summary>
/// None is 0, so default(ItemKind2) names no item kind.
/// </summary>
public enum ItemKind2
{
	None = 0,
	MachinePrintProfile = 1,
	PartList = 2,
	JobList = 3,
	SupportProfile = 4,
	Tool = 5,
	CustomControl = 6,
	Toolbelt = 7
}
public interface IToggleItem : ICaptionedItem, IPropertyBag
{
	bool IsOn();
	void IsOn( bool value );
	bool IsPinned();
	void IsPinned( bool value );
	string? Heading();
	void Heading( string? value );
	SkiaSharp.SKColor Color();
	void Color( SkiaSharp.SKColor value );
	bool IsExpanded();
	void IsExpanded( bool value );
	void Reset();
	void AddToggledHandler( System.EventHandler handler );
	void RemoveToggledHandler( System.EventHandler handler );
	void AddChangedHandler( System.EventHandler handler );
	void RemoveChangedHandler( System.EventHandler handler );
	void SetSubtitle( string? subtitle );
}
public interface IDescribedContainer : IContainerItem, IPropertyBag
{
	string? Subtitle();
	void Subtitle( string? value );
	string? Footer();
	void Footer( string? value );
	/// <summary>
	/// This is the only member in these contracts declared as a C# property instead of a getter and
	/// setter method pair.
	/// </summary>
	System.Type ContentType { get; set; }
	void Refresh();
}
internal partial struct ViewState2
{
	public Point2D Position;
	public bool HasPosition;
	public double Left;
	public double Top;
	public double Right;
	public double Bottom;
	public double Zoom;
	public bool LeftButton;
	public bool MiddleButton;
	public bool RightButton;
	public bool ShiftKey;
	public bool ControlKey;
}
public interface IColorHolder : IPropertyBag
{
	SkiaSharp.SKColor Tint();
	void Tint( SkiaSharp.SKColor value );
}
public interface IImageToggle : ICaptionedItem, IPropertyBag
{
	bool IsChecked();
	void IsChecked( bool value );
	void SetImage( SkiaSharp.SKBitmap? image );
	void AddLoadedHandler( System.EventHandler handler );
	void RemoveLoadedHandler( System.EventHandler handler );
	bool IsReady();
	void AddFocusHandler( System.EventHandler handler );
	void RemoveFocusHandler( System.EventHandler handler );
	void AddBlurHandler( System.EventHandler handler );
	void RemoveBlurHandler( System.EventHandler handler );
	void Flush();
}
/// <summary>
/// Unknown is 0, so default(CommandResult) is neither success nor failure. Callers that test only
/// for Success treat it as not succeeded.
/// </summary>
public enum CommandResult
{
	Unknown = 0,
	Cancelled = 1,
	Error = 2,
	BackgroundWorkStarted = 3,
	Success = 4,
	InvalidArguments = 5,
	InvalidArgumentCount = 6
}
