/*
 * Gathers four small classes that link scene rendering and the WinForms UI. ScaledRenderEffect
 * scales the render context by per-axis factors in Apply and by their reciprocals in LoadFrom,
 * timing each pass through its base class. DataBoundControl is a settings panel whose
 * BuildControls creates a container, either from a type or from a name and group, and binds it.
 * ParentTreeNode names a tree node from a mesh index and keeps a parent id. ImageItemPanel exposes
 * a Panel through property-bag style getter and setter pairs that map onto the control's own size,
 * position, visibility and tag.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using FCore.objects;

using SkiaSharp;

internal sealed class ScaledRenderEffect : ElapsedTracker {
    private float scaleX;
    private float scaleY;
    private float scaleZ;
    private bool isEnabled;

    public ScaledRenderEffect( float x, float y, float z, bool enabled )
        : base( ResourceStrings.GetString( 1582509604 ) ) {
        scaleX = x; scaleY = y; scaleZ = z; isEnabled = enabled;
    }
    public override void Apply( RenderContext context ) {
        // A zero factor on any axis makes the product zero, so the pass is skipped; the same check
        // in LoadFrom keeps 1f / scale from dividing by zero. For example, factors (2, 0, 1)
        // return at once.
        if ( !isEnabled || scaleZ * scaleY * scaleX == 0 )return;

        // The early return above comes before timing starts, so skipped passes are not timed; the
        // stopwatch from BeginTiming must be handed to EndTiming.
        Stopwatch fpsTimer = BeginTiming();

        context.BeginEdit( 0 );
        var oldTranslation = context.GetTranslation();
        // The pivot is the current translation with z forced to 0, so the content scales about its
        // own x,y position rather than the origin; translation (5, 3, 7) gives pivot (5, 3, 0).
        context.Scale( scaleX, scaleY, scaleZ, new Vector3( oldTranslation.X, oldTranslation.Y, 0f ) );
        // Bounds and buffers are refreshed after the scale and before EndEdit, in the same order
        // LoadFrom uses.
        context.UpdateBounds();
        context.RebuildBuffers();
        context.EndEdit( 0 );

        EndTiming( fpsTimer );
    }

    public override void LoadFrom( RenderContext context ) {
        if ( !isEnabled || scaleZ * scaleY * scaleX == 0 )return;

        Stopwatch fpsTimer = BeginTiming();

        var oldTranslation = context.GetTranslation();
        // The reciprocals reverse the factors Apply uses, so a factor of 2 becomes 0.5; unlike
        // Apply, this runs without a BeginEdit and EndEdit bracket.
        context.Scale( 1f / scaleX, 1f / scaleY, 1f / scaleZ, new Vector3( oldTranslation.X, oldTranslation.Y, 0f ) );
        context.UpdateBounds();
        context.RebuildBuffers();

        EndTiming( fpsTimer );
    }
}

internal sealed class DataBoundControl : SettingsPanelBase {
    private string containerName;
    private string containerGroup;
    /// <summary>
    /// Set only by the type-based constructor; when non-null it takes precedence over containerName
    /// and containerGroup in BuildControls.
    /// </summary>
    private System.Type containerType;

    private IDescribedContainer container;

    public DataBoundControl( ISceneNode node, System.Type type )
        : base( node, CommandRegistry.DefaultCommand ) {
        containerType = type;
        LoadSettings();
        ApplyDefaults();
    }
    public DataBoundControl( ISceneNode node, string group, string name )
        : base( node, CommandRegistry.DefaultCommand ) {
        containerGroup = group;
        containerName = name;
        LoadSettings();
        ApplyDefaults();
    }

    protected override void BuildControls() {
        BuildFullLayout();

        // The (node, group, name) constructor leaves containerType null, so it lands in the else
        // branch and the container is looked up by name and group.
        if ( containerType != null ) {
            container = AppHost.Instance().CreateContainer( containerType );
        }
        else {
            container = AppHost.Instance().CreateContainer( containerName, containerGroup );
        }

        container.Refresh();
        // The container is added as a one-element IPropertyBag array.
        BindingManager.AddChildren( new IPropertyBag[] { container } );
    }
    protected override void OnSecondaryChanged( object sender, EventArgs e ) {
    }
    protected override void ApplyDefaults() {
        if ( AppSettings.GetCurrent() == null ) {
            isUpdating = true;
            isUpdating = false;
        }
    }
    public override void Dispose() {
        base.Dispose();
    }

    protected override void SetSecondaryControlEnabled( bool enabled ) {
        base.SetSecondaryControlEnabled( enabled );

        // container is assigned only in BuildControls, so this needs BuildControls to have run
        // first; the enabled state is forwarded to the container through IsActive.
        container.IsActive( enabled );
    }
}

internal sealed partial class ParentTreeNode : FTreeListObjects.FTreeNode {
    private Guid parentObjectId;

    public Guid FParentObjectId { get => parentObjectId; set => parentObjectId = value; }

    public void BuildName( Mesh mesh ) {
        // The name joins the node prefix, a resource string, the mesh index, a second resource
        // string and the node suffix in that order.
        base.FName = ResourceStrings2.GetNodePrefix() + ResourceStrings.GetString( 1582499431 ) + mesh.GetIndex() + ResourceStrings.GetString( 1582503020 ) + ResourceStrings2.GetNodeSuffix();
    }
}

public sealed class ImageItemPanel : Panel, IImageNode, IContainerItem, IPropertyBag {

    private List<IPropertyBag> children;

    private string tagText;
    private int index;
    private int rank;

    public ImageItemPanel()
        : base() {
        // Each new panel gets a fresh GUID string as its Name, index 1 and an empty child list.
        Label( Guid.NewGuid().ToString() );
        Index( 1 );
        SetChildren( new List<IPropertyBag>() );

        AutoSize = true;
        BackgroundImageLayout = ImageLayout.Stretch;
        Height = 500;
    }

    public SKSizeI GetSize() {
        return new SKSizeI( Bounds.Width, Bounds.Height );
    }

    public List<IPropertyBag> GetChildren() {
        return children;
    }
    public void SetChildren( List<IPropertyBag> value ) {
        children = value;
    }
    public void Clear2() {
        // Both the tracked child list and the WinForms Controls are cleared, keeping the two in
        // step.
        GetChildren().Clear();
        Controls.Clear();
    }
    /// <summary>
    /// A table child gets its empty cells filled before it is added, as the other containers do.
    /// </summary>
    public void AddChild( IPropertyBag child ) {
        if ( child is SelectableItem ) {
            ( child as SelectableItem ).FillEmptyCells();
        }

        Controls.Add( child as Control );
        GetChildren().Add( child );
    }
    /// <summary>
    /// This overload adds only to Controls, so such children are not returned by GetChildren;
    /// Clear2 still removes them through Controls.Clear.
    /// </summary>
    public void AddChild( ISceneNode child ) {
        Controls.Add( child as Control );
    }

    public SKBitmap GetImage() {
        return BitmapConverter.ToSKBitmap( BackgroundImage, false );
    }
    public void SetImage( SKBitmap image ) {
        // A null image clears the background instead of being converted.
        BackgroundImage = image == null ? null : BitmapConverter.ToBitmap( image );
    }
    public SKColor GetColor() {
        return BitmapConverter.ToSKColor( BackColor );
    }
    public void SetColor( SKColor color ) {
        BackColor = BitmapConverter.ToColor( color );
    }

    public bool IsEnabled() {
        return AutoScroll = true;
    }
    public void SetEnabled( bool enabled ) {
        AutoScroll = true;
        VerticalScroll.Enabled = true;
        VScroll = true;
    }
    public void AddChangedHandler( EventHandler handler ) {
        // Changes are reported through the panel's Click event, so handlers run on clicks.
        Click += handler;
    }
    public void RemoveChangedHandler( EventHandler handler ) {
        Click -= handler;
    }
    public string Label() {
        return Name;
    }
    public void Label( string value ) {
        Name = value;
    }
    /// <summary>
    /// new hides Control.Tag behind a method returning the string in tagText; the object-valued
    /// Control.Tag is reached through Data instead.
    /// </summary>
    public new string Tag() {
        return tagText;
    }
    public void Tag( string value ) {
        tagText = value;
    }
    public bool IsActive() {
        return Enabled;
    }
    public void IsActive( bool value ) {
        Enabled = value;
    }
    /// <summary>
    /// Priority is Height, Order is Width, Depth is Location.Y and Weight is Location.X, so setting
    /// any of them resizes or moves the panel.
    /// </summary>
    public int Priority() {
        return Height;
    }
    public void Priority( int value ) {
        Height = value;
    }
    public int Order() {
        return Width;
    }
    public void Order( int value ) {
        Width = value;
    }
    /// <summary>
    /// IsLocked reads and writes Visible, so setting it true shows the panel.
    /// </summary>
    public bool IsLocked() {
        return Visible;
    }
    public void IsLocked( bool value ) {
        Visible = value;
    }
    public int Depth() {
        return Location.Y;
    }
    public void Depth( int value ) {
        // Only Y is replaced and the old X is kept: Location (10, 20) with Depth(5) gives (10, 5).
        System.Drawing.Point p = Location;
        Location = new System.Drawing.Point( p.X, value );
    }
    public int Weight() {
        return Location.X;
    }
    public void Weight( int value ) {
        System.Drawing.Point p = Location;
        Location = new System.Drawing.Point( value, p.Y );
    }
    public int Index() {
        return index;
    }
    public void Index( int value ) {
        index = value;
    }
    public object Data() {
        return base.Tag;
    }
    public void Data( object value ) {
        base.Tag = value;
    }
    public int Rank() {
        return rank;
    }
    public void Rank( int value ) {
        rank = value;
    }

    /// <summary>
    /// The explicit IContainerItem members share the same list as GetChildren and SetChildren.
    /// </summary>
    List<IPropertyBag?>? IContainerItem.Items() => GetChildren();
    void IContainerItem.Items(List<IPropertyBag?>? value) => SetChildren(value);
}
