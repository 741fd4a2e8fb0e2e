/*
 * Builds and shows a 3D platform preview from the selected machine's cached outline file, shaped
 * by heightInput, wallInput, offsetInput and filterToggle. BuildPreviewMesh offsets each outline
 * into nested contours and triangulates caps and walls into one FaceMesh. Control changes and both
 * bus messages all call RefreshPanel, which runs DrawPreview on the UI thread. OnSecondaryChanged
 * instead wraps the same mesh in a RenderContext and records it as one undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PlatformChartView : SettingsPanelBase
{
	private INamedItem group;
	private IDisplaySettings grid;
	private IFloatItem heightInput;
	private IFloatItem wallInput;
	private IFloatItem offsetInput;
	private IImageToggle filterToggle;

	/// <summary>
	/// The constructor.
	/// </summary>
	/// <param name="owner">Owner node.</param>
	public PlatformChartView( ISceneNode owner )
		: base( owner, CommandRegistry.PlatformClosure )
	{
		LoadSettings();
		// Both subscriptions are keyed by this instance's id, and each message type reaches its
		// own OnBusMessage overload.
		EventBus.Instance().AddSubscription<MachineChangedMessage>( OnBusMessage, GetInstanceId() );
		EventBus.Instance().AddSubscription<PlatformViewChangedMessage>( OnBusMessage, GetInstanceId() );

		// Subscriptions are set up before this first refresh, so the preview is drawn as soon as
		// the panel opens.
		RefreshPanel();
	}

	#region Protected methods

	/// <summary>
	/// Adds the UI controls of this panel to the body.
	/// </summary>
	protected override void BuildControls()
	{
		BuildFullLayout();
		group = AppHost.ControlToolkit.CreateContainer( ResourceStrings2.mia(), null );
		grid = AppHost.ControlToolkit.CreateSelectableItem( null );
		heightInput = AppHost.ControlToolkit.CreateUnitInput( ResourceStrings.GetString( 1582380790 ), 5, 1, 50, 1, ResourceStrings.GetString( 1582504287 ) );
		offsetInput = AppHost.ControlToolkit.CreateUnitInput( ResourceStrings.GetString( 1582377815 ), 5, 1, 50, 1, ResourceStrings.GetString( 1582504287 ) );
		wallInput = AppHost.ControlToolkit.CreateUnitInput( ResourceStrings.GetString( 1582393232 ), 5, 1, 50, 1, ResourceStrings.GetString( 1582504287 ) );
		filterToggle = AppHost.ControlToolkit.CreateTextItem( ResourceStrings.GetString( 1582393223 ), ResourceStrings2.meq(), false );

		// Each following SetOptions call passes the items of one row: a label alone, a label with
		// its input, or the toggle alone.
		grid.SetPalette( new float[] { 60, 40 } );
		grid.SetOptions( new object[] { ResourceStrings2.mib() } );
		grid.SetOptions( new object[] { ResourceStrings2.llg(), heightInput } );
		grid.SetOptions( new object[] { ResourceStrings2.med(), wallInput } );
		grid.SetOptions( new object[] { ResourceStrings2.ndp(), offsetInput } );
		grid.SetOptions( new object[] { filterToggle } );

		group.AddChild( grid );

		RootNode.AddChildren( new IPropertyBag[] { group, ControlRow } );
	}

	/// <summary>
	/// Resets the UI controls to their default values.
	/// </summary>
	protected override void OnControlsCreated()
	{
		// Default values: height 5, offset 2, wall 2, with the filter on.
		heightInput.Ratio( 5 );
		offsetInput.Ratio( 2.0f );
		wallInput.Ratio( 2.0f );
		filterToggle.IsChecked( true );
	}

	/// <summary>
	/// This is called to add event handlers to UI controls' events.
	/// </summary>
	protected override void OnLoaded()
	{
		offsetInput.AddScaleChangedHandler( OnValueChanged );

		heightInput.AddScaleChangedHandler( OnValueChanged );
		wallInput.AddScaleChangedHandler( OnValueChanged );
		// The toggle is wired through its loaded event rather than a scale event, but it reaches
		// the same refresh.
		filterToggle.AddLoadedHandler( OnValueChanged );
	}

	private void OnValueChanged( object sender, EventArgs e )
	{
		RefreshPanel();
	}

	private void OnBusMessage( PlatformViewChangedMessage e )
	{
		RefreshPanel();
	}

	private void OnBusMessage( MachineChangedMessage e )
	{
		RefreshPanel();
	}

	/// <summary>
	/// Draws the preview.
	/// </summary>
	protected override void RefreshPanel()
	{
		Profiler.RunOnUiThread( DrawPreview );
	}

	private FaceMesh BuildPreviewMesh( Layer2 stlFile )
	{
		// Debug drawings from the previous build are cleared before the new contours are made.
		DebugDrawing.FlushAll();

		var contours = new List<Triangle>();

		foreach( var solid in stlFile.GetOutlineGroups() )
		{
			// Only X and Y are kept, so each outline is treated as a flat polygon.
			var points = solid.Select( p => new Vector2( ( float )p.X, ( float )p.Y ) ).ToList();

			// With the filter on, an outline is kept only if its bounds overlap, within 0.001, the
			// bottom rectangle of some active model's secondary box.
			if( filterToggle.IsChecked() )
			{
				var isMatched = false;
				var placement = GeometryUtil.GetBounds( points, 0f );

				foreach( var context in AppSettings.GetActiveModels() )
				{
					var other = context.GetSecondaryBox().GetBottomRectangle();

					if( placement.OverlapsWithMargin( other, 0.001f ) )
					{
						isMatched = true;
						break;
					}
				}

				if( !isMatched )
				{
					continue;
				}
			}

			// Example with offset 2 and wall 2: t1 is the outline offset by 2 and simplified with
			// tolerance 0.1. From t1, t2 is offset by -0.5, t3 by -2, t4 by -4 and t5 by -2.
			var t1 = GeometryUtil.OffsetOutline( points, offsetInput.Ratio() );
			t1 = PathGeometry.SimplifyPath( t1, 0.1f );
			var t2 = GeometryUtil.OffsetOutline( t1, -0.5f );
			var t3 = GeometryUtil.OffsetOutline( t1, -( float )offsetInput.Ratio() );
			t3.Reverse( 0, t3.Count );
			var t4 = GeometryUtil.OffsetOutline( t1, -( float )( wallInput.Ratio() + offsetInput.Ratio() ) );
			var t5 = GeometryUtil.OffsetOutline( t1, -( float )wallInput.Ratio() );

			// If the wall offset makes t5 empty, the whole build returns null, even when earlier
			// outlines already added triangles.
			if( t5.Count == 0 )
			{
				return null;
			}

			t4.Reverse( 0, t4.Count );

			var countourGroup = new List<List<Vector2>>();
			countourGroup.Add( t2 );

			// t3 joins the bottom cap only when t4 is not empty; the same test gates t4 in the top
			// cap and the inner wall.
			if( t4.Count > 0 )
			{
				countourGroup.Add( t3 );
			}

			// The bottom cap uses t2 at height 0. The top cap uses t5 at heightInput, with t4
			// added when it is not empty.
			var contours1 = HatchBuilder.BuildCapTriangles( countourGroup, 0, true );

			contours.AddRange( contours1 );

			var countourGroup2 = new List<List<Vector2>>();
			countourGroup2.Add( t5 );

			if( t4.Count > 0 )
			{
				countourGroup2.Add( t4 );
			}

			var contours2 = HatchBuilder.BuildCapTriangles( countourGroup2, ( float )heightInput.Ratio(), false );
			contours.AddRange( contours2 );

			var target = HatchBuilder.BuildWallTriangles( t1, t5, 0.5f, ( float )heightInput.Ratio(), false );
			contours.AddRange( target );

			var source = HatchBuilder.BuildWallTriangles( t1, t2, 0.5f, 0, true );
			contours.AddRange( source );

			if( t4.Count > 0 )
			{
				var inner = HatchBuilder.BuildWallTriangles( t3, t4, 0, ( float )heightInput.Ratio(), true );
				contours.AddRange( inner );
			}
		}

		// No triangles means every outline was filtered out or the file had none.
		if( contours.Count > 0 )
		{
			return new FaceMesh( AppSettings.GetAppSettings().NodeColor, contours );
		}

		return null;
	}

	/// <summary>
	/// This is called by the UI when the disposed method is called.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		// Repeats the aagf(true) call made at the start of DrawPreview, then sends a
		// ChangedMessage.
		AppHost.ajpy().pdd.aagf( true );
		EventBus.Instance().Send( new ChangedMessage() );
	}

	protected override void OnSecondaryChanged( object sender, EventArgs e )
	{
		var previewId = AppSettings.GetSelectedMachine().PlatformStlFileName;

		// An empty file name, or one that is not in the cache, shows the mbz text and stops.
		if( string.IsNullOrEmpty( previewId ) || !AppSettings.PreviewCache.ContainsKey( previewId ) )
		{
			ValueLabel.SetDisplayedText( ResourceStrings2.mbz() );
			return;
		}

		Profiler.Begin();

		var stlFile = AppSettings.PreviewCache[previewId];

		var stl = new RenderContext( ResourceStrings2.mia() );
		var go = BuildPreviewMesh( stlFile );

		if( go == null )
		{
			// Profiler.End is also called on this early exit so it pairs with Begin.
			Profiler.End();
			return;
		}

		// The context holds only the new mesh; its size comes from the mesh bounds before the
		// boxes are refreshed.
		stl.GetMeshList().Clear();
		stl.GetMeshList().Add( go );
		stl.SetOriginalSize( go.GetBounds().Size() );
		stl.RefreshBoxes();
		stl.Initialize();
		stl.SetMode( ItemKind3.Layer5 );

		var groupStlCommand = new SupportBatch();
		groupStlCommand.Add( new StlItemHolder( stl ) );

		// Each loaded Layer5 model is added to the same batch as the new holder, and AddStep
		// records the batch as a single undo step.
		foreach( var oldStl in AppSettings.LoadedModels.Where( @in => @in.GetMode() == ItemKind3.Layer5 ) )
		{
			groupStlCommand.Add( new FStlRegistration( oldStl ) );
		}

		AppSettings.UndoHistory.AddStep( groupStlCommand, false );
		Profiler.End();
	}

	private void DrawPreview()
	{
		IsFillingControls = true;
		AppHost.ajpy().pdd.aagf( true );

		var previewId = AppSettings.GetSelectedMachine().PlatformStlFileName;

		if( string.IsNullOrEmpty( previewId ) || !AppSettings.PreviewCache.ContainsKey( previewId ) )
		{
			ValueLabel.SetDisplayedText( ResourceStrings2.mbz() );
			return;
		}

		var stlFile = AppSettings.PreviewCache[previewId];

		// A null cache entry skips drawing but still clears IsFillingControls and sends
		// ChangedMessage.
		if( stlFile != null )
		{
			var go = BuildPreviewMesh( stlFile );

			if( go != null )
			{
				// On success the label is cleared; a null mesh shows the mcs text instead.
				AppHost.ajpy().pdd.aafr( go, null, null, 0.5f );
				ValueLabel.SetDisplayedText( string.Empty );
			}
			else
			{
				ValueLabel.SetDisplayedText( ResourceStrings2.mcs() );
			}
		}

		IsFillingControls = false;

		EventBus.Instance().Send( new ChangedMessage() );
	}

	#endregion
}
