/*
 * Builds a support structure for a model in steps picked by a paged selector. It sketches a rim
 * profile from picked surface points, mirrors a marker part across a plane, orients the model,
 * sweeps a column along a Bezier curve with optional tip, bridge and braces, lays a base plate
 * under the column's foot and joins the supports to the mesh. Event-bus handlers and control
 * handlers lead into RefreshPanel, which rebuilds the previews for the active mode and the picked
 * points and enables the apply buttons. The apply methods then read the meshes, curve and
 * triangles that the last refresh left in fields and add an undoable ModelCommand, so a refresh
 * must run before any apply. The sketch, placement and edit modes are created once in the
 * constructor and switched on and off by their buttons through AppSettings.SetTool and ResetTool.
 */
using FCore.fui.ToolsUI.GeneraEyewear;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Overrides BuildControls, OnLoaded, RefreshPanel, OnSecondaryChanged and Dispose of
/// SettingsPanelBase. The base class receives the scene node and CommandRegistry.SupportColumnTool.
/// </summary>
internal sealed class SupportColumnDesigner : SettingsPanelBase
{
	/// <summary>
	/// The three modes are compared with AppSettings.IsSameTool throughout, and that comparison
	/// picks which preview branch RefreshPanel runs and which kind of pick OnDocumentLoaded
	/// records.
	/// </summary>
	private ModeBase sketchTool;
	/// <summary>
	/// Typed as PlacementTool rather than ModeBase so that SetModel, UpdatePlane and
	/// AssignStartAction can be reached; it is cast back to ModeBase wherever IsSameTool is called.
	/// </summary>
	private PlacementTool placementTool;
	private ModeBase editTool;
	private IToggleItem modelNameItem;
	private INamedItem profileHeader;
	private IDisplaySettings profileSectionSettings;
	/// <summary>
	/// Its pages are keyed by PlateFeature names. GetPath() returns the active key, and
	/// RefreshPanel and OnSecondaryChanged compare it as a string with those same names.
	/// </summary>
	private IDocumentNode featureSelector;
	private IDisplaySettings profilePanelSettings;
	private IDisplaySettings profilePreviewSettings;
	private INamedItem profilePreviewTitle;
	private IFloatItem rimInnerOffsetInput;
	private IFloatItem rimWidthInput;
	private IFloatItem rimOuterOffsetInput;
	private IFloatItem lipDepthInput;
	private IFloatItem lipWidthInput;
	private IFloatItem capOffsetInput;
	private IImageStyle profilePreviewImage;
	private IImageToggle showProfileToggle;
	private IImageItem applyProfileButton;
	private IImageItem sketchButton;
	private IDisplaySettings placementSectionSettings;
	private IDisplaySettings placementPanelSettings;
	private INamedItem placementHeader;
	private IImageItem placementButton;
	private IImageItem applyPlacementButton;
	private IDisplaySettings orientationSectionSettings;
	private IDisplaySettings orientationPanelSettings;
	private INamedItem orientationHeader;
	private IFloatItem tiltInput;
	private IFloatItem turnInput;
	private IFloatItem heightInput;
	private IntegerInput pitchAxisChoice;
	private IntegerInput flipSideChoice;
	private IImageItem orientButton;
	private IColorItem orientationColor;
	private IImageItem undoOrientButton;
	private IDisplaySettings columnPreviewSettings;
	private IDisplaySettings columnSectionSettings;
	private IDisplaySettings columnPanelSettings;
	private INamedItem columnHeader;
	private IEnumOption<EyewearColumnStart> columnStartOption;
	private IFloatItem tipBottomOffsetInput;
	private IFloatItem tipWidthInput;
	private IFloatItem tipTopOffsetInput;
	private IEnumOption<EyewearColumnShape> columnShapeOption;
	private IImageToggle closeHollowEndsToggle;
	private IFloatItem columnScaleInput;
	private IFloatItem columnThicknessInput;
	private IFloatItem columnSizeInput;
	private IImageStyle columnPreviewImage;
	private IImageItem applyColumnButton;
	private IImageItem columnEditButton;
	private IFloatItem braceAngleInput;
	private IFloatItem braceWidthInput;
	private IFloatItem braceDepthInput;
	private IFloatItem braceOffsetInput;
	private IImageToggle autoBracePointsToggle;
	private IImageToggle showColumnToggle;
	private IImageToggle bridgeToggle;
	private IFloatItem bridgeWidthInput;
	private INamedItem basePlateHeader;
	private IDisplaySettings basePlateSectionSettings;
	private IDisplaySettings basePlatePanelSettings;
	private IImageItem basePlateButton;
	private IFloatItem basePlateHeightInput;
	private IFloatItem basePlateOffsetInput;
	private IFloatItem basePlateOutlineOffsetInput;
	private IImageToggle drainageHolesToggle;
	private IImageToggle plateTextToggle;
	private IImageToggle hollowPlateToggle;
	private IDisplaySettings unifySectionSettings;
	private IDisplaySettings unifyPanelSettings;
	private INamedItem unifyHeader;
	private IImageItem unifyMeshButton;
	/// <summary>
	/// The model every step acts on. SetModel replaces it and ResetState clears it. Most actions
	/// return early, or report through the error logger, while it is null.
	/// </summary>
	private RenderContext model;
	/// <summary>
	/// Meshes rebuilt during RefreshPanel and read later. ApplyProfile wraps profileMesh in a part.
	/// ApplyColumn only tests columnMesh for null and builds its part from columnTriangles.
	/// </summary>
	private FaceMesh profileMesh;
	private FaceMesh tipMesh;
	private FaceMesh columnMesh;
	private FaceMesh braceMesh;
	/// <summary>
	/// Built by BuildColumnCurve in the edit branch of RefreshPanel. DrawCurvePreview,
	/// BuildColumnMesh, the auto-brace test and the brace code all read it in the same pass, so it
	/// must be built first.
	/// </summary>
	private BezierCurve columnCurve;
	/// <summary>
	/// Set by BuildColumnMesh when any column vertex lies below height -0.01. RefreshPanel then
	/// disables the apply button and draws the column in red.
	/// </summary>
	private bool columnBelowPlate;
	/// <summary>
	/// Maps a ray origin to its nearest hit. Only hits are stored, so a miss is cast again on every
	/// refresh. The keys use exact Vector3 equality, and only ResetState clears the map, so entries
	/// last as long as the model does.
	/// </summary>
	private Dictionary<Vector3, Entity> surfaceHitCache = new Dictionary<Vector3, Entity>();
	/// <summary>
	/// Offsets added to the four Bezier control points in BuildColumnCurve. UpdateCurveOffsets
	/// takes them from dragged markers. They are zeroed when edit mode is entered and when fewer
	/// than three start points exist.
	/// </summary>
	private Vector3 startOffset = Vector3.Zero2;
	private Vector3 secondOffset = Vector3.Zero2;
	private Vector3 thirdOffset = Vector3.Zero2;
	private Vector3 endOffset = Vector3.Zero2;
	/// <summary>
	/// Gathers the triangles of the tip, the column and the braces built during one refresh.
	/// RefreshPanel clears it at the start of each pass, and ApplyColumn turns its contents into a
	/// single part.
	/// </summary>
	private List<Triangle> columnTriangles = new List<Triangle>();
	/// <summary>
	/// Added to the XY of the curve's last control point. Every assignment here sets it to zero.
	/// </summary>
	private Vector2 endShift = Vector2.Zero2;
	/// <summary>
	/// The mirror plane used by placement. DetectPlaneNormal sets the normal and the size,
	/// ApplyStoredParams copies the origin and normal from the shared plane shape, and
	/// ApplyPlacement mirrors through origin and normal.
	/// </summary>
	private Vector3 planeOrigin = Vector3.Zero2;
	private Vector3 planeNormal = Vector3.UnitX;
	private float planeSize = 10f;

	/// <summary>
	/// The identifiers handed to the three mode constructors.
	/// </summary>
	public static string SketchToolId = ResourceStrings.GetString(1582389100);
	public static string PlacementToolId = ResourceStrings.GetString(1582389024);
	public static string EditToolId = ResourceStrings.GetString(1582389224);

	public SupportColumnDesigner(ISceneNode node) : base(node, (CommandBase)CommandRegistry.SupportColumnTool)
	{
		LoadSettings();
		SetReady(true);
		// Each subscription is tagged with this panel's instance id. OnRefresh, OnContext,
		// OnDocumentLoaded, OnPointPicked and OnEditStart end in RefreshPanel, OnEditState only
		// records a marker offset, and OnDimensions re-enables the orient button.
		EventBus.Instance().AddSubscription<ChangedEventArgs>(OnChanged, GetInstanceId());
		EventBus.Instance().AddSubscription<DocumentLoadedArgs>(OnDocumentLoaded, GetInstanceId());
		EventBus.Instance().AddSubscription<PointPickedEvent>(OnPointPicked, GetInstanceId());
		EventBus.Instance().AddSubscription<ContextEvent>(OnContext, GetInstanceId());
		EventBus.Instance().AddSubscription<RefreshEvent>(OnRefresh, GetInstanceId());
		EventBus.Instance().AddSubscription<EditStartEvent>(OnEditStart, GetInstanceId());
		EventBus.Instance().AddSubscription<DimensionsEvent>(OnDimensions, GetInstanceId());
		EventBus.Instance().AddSubscription<EditStateEvent>(OnEditState, GetInstanceId());
		// Each mode gets OnToolReady as its callback and has auto-save turned off.
		sketchTool = new SketchTool(SketchToolId, OnToolReady);
		sketchTool.SetAutoSaveEnabled(false);
		placementTool = new PlacementTool(PlacementToolId, OnToolReady);
		placementTool.SetAutoSaveEnabled(false);
		// The placement mode is given ApplyStoredParams to call, which copies its plane into
		// planeOrigin and planeNormal and refreshes the previews.
		placementTool.AssignStartAction(ApplyStoredParams);
		editTool = new EditTool(EditToolId, OnToolReady);
		editTool.SetAutoSaveEnabled(false);
		// With no model yet, this first pass skips every model-dependent branch.
		RefreshPanel();
	}

	/// <summary>
	/// The controls the designer reads: the model name, then one page per feature (keyed by its
	/// PlateFeature name, which the refresh and the secondary button compare), each a header over
	/// its inputs and buttons, above the panel's main row. The base plate's inputs take
	/// FSupportBasePlateSetting's ranges and defaults; the others, which no settings class holds,
	/// the factory's, but tilt and turn as the transform panel's rotation, the lift as the
	/// orientation panel's height above the platform and the brace angle as the support panel's
	/// critical angle.
	/// </summary>
	protected override void BuildControls()
	{
		// ControlRow, added last to RootNode, is used after BuildFullLayout has run.
		BuildFullLayout();
		modelNameItem = AppHost.ControlToolkit.CreateKeyValue(nameof(modelNameItem), string.Empty);
		profileSectionSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		profileHeader = AppHost.ControlToolkit.CreateContainer(nameof(profileHeader), null);
		profilePanelSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		// Each of the six rim, lip and cap values is read through Ratio() in BuildProfileMesh, and
		// each one's IsReady state picks a dimension color in DrawProfilePreview.
		rimInnerOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(rimInnerOffsetInput), 1f, 0f, 5f, 0.1f, "mm");
		rimWidthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(rimWidthInput), 1f, 0f, 5f, 0.1f, "mm");
		rimOuterOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(rimOuterOffsetInput), 1f, 0f, 5f, 0.1f, "mm");
		lipDepthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(lipDepthInput), 1f, 0f, 5f, 0.1f, "mm");
		lipWidthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(lipWidthInput), 1f, 0f, 5f, 0.1f, "mm");
		capOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(capOffsetInput), 1f, 0f, 5f, 0.1f, "mm");
		showProfileToggle = AppHost.ControlToolkit.CreateTextItem(nameof(showProfileToggle), string.Empty, true);
		sketchButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(sketchButton));
		applyProfileButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ApplyText());
		// A two-entry palette of 50 each, matching the last row, which pairs the sketch button
		// with the apply button.
		profilePanelSettings.SetPalette(new float[] { 50f, 50f });
		profilePanelSettings.SetOptions(new object[] { rimInnerOffsetInput });
		profilePanelSettings.SetOptions(new object[] { rimWidthInput });
		profilePanelSettings.SetOptions(new object[] { rimOuterOffsetInput });
		profilePanelSettings.SetOptions(new object[] { lipDepthInput });
		profilePanelSettings.SetOptions(new object[] { lipWidthInput });
		profilePanelSettings.SetOptions(new object[] { capOffsetInput });
		profilePanelSettings.SetOptions(new object[] { showProfileToggle });
		profilePanelSettings.SetOptions(new object[] { sketchButton, applyProfileButton });
		profileHeader.AddChild(profilePanelSettings);
		profilePreviewTitle = AppHost.ControlToolkit.CreateContainer(nameof(profilePreviewTitle), null);
		profilePreviewSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		profilePreviewImage = AppHost.ControlToolkit.CreatePictureBox();
		profilePreviewSettings.SetPalette(new float[] { 100f });
		profilePreviewSettings.SetOptions(new object[] { profilePreviewImage });
		profilePreviewTitle.AddChild(profilePreviewSettings);
		profileSectionSettings.SetPalette(new float[] { 100f });
		profileSectionSettings.SetOptions(new object[] { profileHeader });
		profileSectionSettings.SetOptions(new object[] { profilePreviewTitle });
		placementSectionSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		placementHeader = AppHost.ControlToolkit.CreateContainer(nameof(placementHeader), null);
		placementPanelSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		placementButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(placementButton));
		applyPlacementButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ApplyText());
		placementPanelSettings.SetPalette(new float[] { 50f, 50f });
		placementPanelSettings.SetOptions(new object[] { placementButton, applyPlacementButton });
		placementHeader.AddChild(placementPanelSettings);
		placementSectionSettings.SetPalette(new float[] { 100f });
		placementSectionSettings.SetOptions(new object[] { placementHeader });
		// The orientation controls feed OrientModel: tilt and turn in degrees, lift in
		// millimetres, and two galleries whose chosen index 0 is passed on as true.
		orientationSectionSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		orientationHeader = AppHost.ControlToolkit.CreateContainer(nameof(orientationHeader), null);
		orientationPanelSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		tiltInput = AppHost.ControlToolkit.CreateUnitInput(nameof(tiltInput), 0f, -360f, 360f, 0.1f, "deg");
		turnInput = AppHost.ControlToolkit.CreateUnitInput(nameof(turnInput), 0f, -360f, 360f, 0.1f, "deg");
		heightInput = AppHost.ControlToolkit.CreateUnitInput(nameof(heightInput), 5f, 0f, 100f, 1f, "mm");
		// Index 0 becomes alongX = true in OrientModel, which decides whether AlignPitch adds its
		// 90 degree turn.
		pitchAxisChoice = AppHost.ControlToolkit.CreateGallery(nameof(pitchAxisChoice), null, new List<string> { ResourceStrings.GetString(1582384996), ResourceStrings.GetString(1582384924) });
		// The TrueString entry sits at index 0, and OrientModel passes index 0 as flip = true to
		// AlignRotation.
		flipSideChoice = AppHost.ControlToolkit.CreateGallery(nameof(flipSideChoice), null, new List<string> { bool.TrueString, bool.FalseString });
		orientButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(orientButton));
		undoOrientButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(undoOrientButton));
		orientationPanelSettings.SetPalette(new float[] { 50f, 50f });
		orientationPanelSettings.SetOptions(new object[] { tiltInput });
		orientationPanelSettings.SetOptions(new object[] { turnInput });
		orientationPanelSettings.SetOptions(new object[] { heightInput });
		orientationPanelSettings.SetOptions(new object[] { pitchAxisChoice });
		orientationPanelSettings.SetOptions(new object[] { flipSideChoice });
		orientationPanelSettings.SetOptions(new object[] { orientButton, undoOrientButton });
		orientationHeader.AddChild(orientationPanelSettings);
		orientationSectionSettings.SetPalette(new float[] { 100f });
		orientationSectionSettings.SetOptions(new object[] { orientationHeader });
		columnSectionSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		columnHeader = AppHost.ControlToolkit.CreateContainer(nameof(columnHeader), null);
		columnPanelSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		// FromTip or TopCenter. The choice decides which inputs are active in RefreshPanel, where
		// GetColumnStartPoints takes its points, whether BuildColumnRings and DrawCurvePreview add
		// startOffset, and whether the tip is drawn and built.
		columnStartOption = AppHost.ControlToolkit.CreateEnumComboBox<EyewearColumnStart>(nameof(columnStartOption));
		tipBottomOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(tipBottomOffsetInput), 1f, 0f, 5f, 0.1f, "mm");
		tipWidthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(tipWidthInput), 1f, 0f, 5f, 0.1f, "mm");
		tipTopOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(tipTopOffsetInput), 1f, 0f, 5f, 0.1f, "mm");
		columnSizeInput = AppHost.ControlToolkit.CreateUnitInput(nameof(columnSizeInput), 1f, 0f, 5f, 0.1f, "mm");
		columnShapeOption = AppHost.ControlToolkit.CreateEnumComboBox<EyewearColumnShape>(nameof(columnShapeOption));
		columnThicknessInput = AppHost.ControlToolkit.CreateUnitInput(nameof(columnThicknessInput), 1f, 0f, 5f, 0.1f, "mm");
		// A factor, not a length. BuildColumnMesh grows the ring size linearly from 1 at the curve
		// start to this value at its end.
		columnScaleInput = AppHost.ControlToolkit.CreateUnitInput(nameof(columnScaleInput), 1f, 0f, 5f, 0.1f, "x");
		closeHollowEndsToggle = AppHost.ControlToolkit.CreateTextItem(nameof(closeHollowEndsToggle), string.Empty, false);
		bridgeToggle = AppHost.ControlToolkit.CreateTextItem(nameof(bridgeToggle), string.Empty, false);
		bridgeWidthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(bridgeWidthInput), 1f, 0f, 5f, 0.1f, "mm");
		// The angle that FindCurveAnchor compares with the elevation of a brace point above the
		// curve. The higher it is, the closer to vertical the brace must run.
		braceAngleInput = AppHost.ControlToolkit.CreateUnitInput(nameof(braceAngleInput), 45f, 0f, 90f, 1f, "deg");
		braceWidthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(braceWidthInput), 1f, 0f, 5f, 0.1f, "mm");
		braceDepthInput = AppHost.ControlToolkit.CreateUnitInput(nameof(braceDepthInput), 1f, 0f, 5f, 0.1f, "mm");
		braceOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(braceOffsetInput), 1f, 0f, 5f, 0.1f, "mm");
		autoBracePointsToggle = AppHost.ControlToolkit.CreateTextItem(nameof(autoBracePointsToggle), string.Empty, false);
		showColumnToggle = AppHost.ControlToolkit.CreateTextItem(nameof(showColumnToggle), string.Empty, true);
		columnEditButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(columnEditButton));
		applyColumnButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ApplyText());
		columnPanelSettings.SetPalette(new float[] { 50f, 50f });
		columnPanelSettings.SetOptions(new object[] { columnStartOption });
		columnPanelSettings.SetOptions(new object[] { tipBottomOffsetInput });
		columnPanelSettings.SetOptions(new object[] { tipWidthInput });
		columnPanelSettings.SetOptions(new object[] { tipTopOffsetInput });
		columnPanelSettings.SetOptions(new object[] { columnSizeInput });
		columnPanelSettings.SetOptions(new object[] { columnShapeOption });
		columnPanelSettings.SetOptions(new object[] { columnThicknessInput });
		columnPanelSettings.SetOptions(new object[] { columnScaleInput });
		columnPanelSettings.SetOptions(new object[] { closeHollowEndsToggle });
		columnPanelSettings.SetOptions(new object[] { bridgeToggle });
		columnPanelSettings.SetOptions(new object[] { bridgeWidthInput });
		columnPanelSettings.SetOptions(new object[] { braceAngleInput });
		columnPanelSettings.SetOptions(new object[] { braceWidthInput });
		columnPanelSettings.SetOptions(new object[] { braceDepthInput });
		columnPanelSettings.SetOptions(new object[] { braceOffsetInput });
		columnPanelSettings.SetOptions(new object[] { autoBracePointsToggle });
		columnPanelSettings.SetOptions(new object[] { showColumnToggle });
		columnPanelSettings.SetOptions(new object[] { columnEditButton, applyColumnButton });
		columnHeader.AddChild(columnPanelSettings);
		columnPreviewSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		columnPreviewImage = AppHost.ControlToolkit.CreatePictureBox();
		columnPreviewSettings.SetPalette(new float[] { 100f });
		columnPreviewSettings.SetOptions(new object[] { columnPreviewImage });
		columnSectionSettings.SetPalette(new float[] { 100f });
		columnSectionSettings.SetOptions(new object[] { columnHeader });
		columnSectionSettings.SetOptions(new object[] { columnPreviewSettings });
		basePlateSectionSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		basePlateHeader = AppHost.ControlToolkit.CreateContainer(nameof(basePlateHeader), null);
		basePlatePanelSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		// These inputs are named after FSupportBasePlateSetting properties. CreateBasePlate copies
		// the height, offset and three toggles into a new setting. The extra offset is applied to
		// the hull outline instead.
		basePlateHeightInput = AppHost.ControlToolkit.CreateUnitInput(nameof(FSupportBasePlateSetting.Height), 2f, 0.1f, 10f, 0.1f, "mm");
		basePlateOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(FSupportBasePlateSetting.Offset), 1f, 0f, 20f, 0.1f, "mm");
		basePlateOutlineOffsetInput = AppHost.ControlToolkit.CreateUnitInput(nameof(FSupportBasePlateSetting.ExtraOffset), 0f, 0f, 20f, 0.1f, "mm");
		drainageHolesToggle = AppHost.ControlToolkit.CreateTextItem(nameof(drainageHolesToggle), nameof(FSupportBasePlateSetting.AddDrainageHoles), false);
		plateTextToggle = AppHost.ControlToolkit.CreateTextItem(nameof(plateTextToggle), nameof(FSupportBasePlateSetting.AddText), true);
		hollowPlateToggle = AppHost.ControlToolkit.CreateTextItem(nameof(hollowPlateToggle), nameof(FSupportBasePlateSetting.Hollow), true);
		basePlateButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(basePlateButton));
		basePlatePanelSettings.SetPalette(new float[] { 100f });
		basePlatePanelSettings.SetOptions(new object[] { basePlateHeightInput });
		basePlatePanelSettings.SetOptions(new object[] { basePlateOffsetInput });
		basePlatePanelSettings.SetOptions(new object[] { basePlateOutlineOffsetInput });
		basePlatePanelSettings.SetOptions(new object[] { drainageHolesToggle });
		basePlatePanelSettings.SetOptions(new object[] { plateTextToggle });
		basePlatePanelSettings.SetOptions(new object[] { hollowPlateToggle });
		basePlatePanelSettings.SetOptions(new object[] { basePlateButton });
		basePlateHeader.AddChild(basePlatePanelSettings);
		basePlateSectionSettings.SetPalette(new float[] { 100f });
		basePlateSectionSettings.SetOptions(new object[] { basePlateHeader });
		unifySectionSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		unifyHeader = AppHost.ControlToolkit.CreateContainer(nameof(unifyHeader), null);
		unifyPanelSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		unifyMeshButton = AppHost.ControlToolkit.CreateImageButton(null, nameof(unifyMeshButton));
		unifyPanelSettings.SetPalette(new float[] { 100f });
		unifyPanelSettings.SetOptions(new object[] { unifyMeshButton });
		unifyHeader.AddChild(unifyPanelSettings);
		unifySectionSettings.SetPalette(new float[] { 100f });
		unifySectionSettings.SetOptions(new object[] { unifyHeader });
		featureSelector = AppHost.ControlToolkit.CreateDefaultStyle();
		// The page keys must stay equal to the PlateFeature names that RefreshPanel and
		// OnSecondaryChanged compare against. The column section is keyed as Tips.
		featureSelector.InsertChild(profileSectionSettings, PlateFeature.Profile.ToString(), true);
		featureSelector.InsertChild(placementSectionSettings, PlateFeature.Placement.ToString(), false);
		featureSelector.InsertChild(orientationSectionSettings, PlateFeature.Orientation.ToString(), false);
		featureSelector.InsertChild(columnSectionSettings, PlateFeature.Tips.ToString(), false);
		featureSelector.InsertChild(basePlateSectionSettings, PlateFeature.BasePlate.ToString(), false);
		featureSelector.InsertChild(unifySectionSettings, PlateFeature.UnifyMesh.ToString(), false);
		// The model name line comes first, then the page selector, then the base panel's main row.
		RootNode.AddChildren(new IPropertyBag[] { modelNameItem, featureSelector, ControlRow });
	}

	protected override void OnLoaded()
	{
		base.OnLoaded();
		// While a custom tool is active, a page change only resets that tool and returns without
		// refreshing here.
		featureSelector.AddPageChangedHandler((sender, e) =>
		{
			if (AppSettings.HasCustomTool())
			{
				AppSettings.ResetTool();
				return;
			}
			RefreshPanel();
		});
		showProfileToggle.AddLoadedHandler((sender, e) => RefreshPanel());
		// Changing a value rebuilds everything through RefreshPanel. Focus and blur only redraw
		// the sketch, whose dimension colors follow each input's IsReady state.
		rimInnerOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		rimWidthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		rimOuterOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		lipDepthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		lipWidthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		capOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		rimInnerOffsetInput.AddFocusHandler((sender, e) => DrawProfilePreview());
		rimWidthInput.AddFocusHandler((sender, e) => DrawProfilePreview());
		rimOuterOffsetInput.AddFocusHandler((sender, e) => DrawProfilePreview());
		lipDepthInput.AddFocusHandler((sender, e) => DrawProfilePreview());
		lipWidthInput.AddFocusHandler((sender, e) => DrawProfilePreview());
		capOffsetInput.AddFocusHandler((sender, e) => DrawProfilePreview());
		rimInnerOffsetInput.AddBlurHandler((sender, e) => DrawProfilePreview());
		rimWidthInput.AddBlurHandler((sender, e) => DrawProfilePreview());
		rimOuterOffsetInput.AddBlurHandler((sender, e) => DrawProfilePreview());
		lipDepthInput.AddBlurHandler((sender, e) => DrawProfilePreview());
		lipWidthInput.AddBlurHandler((sender, e) => DrawProfilePreview());
		capOffsetInput.AddBlurHandler((sender, e) => DrawProfilePreview());
		applyProfileButton.AddClickedHandler(OnApplyProfileClicked);
		sketchButton.AddClickedHandler(OnSketchClicked);
		applyPlacementButton.AddClickedHandler(OnApplyPlacementClicked);
		placementButton.AddClickedHandler(OnPlacementClicked);
		orientButton.AddClickedHandler(OnOrientClicked);
		undoOrientButton.AddClickedHandler(OnUndoOrientClicked);
		profilePreviewImage.AddReleasedHandler((sender, e) => DrawProfilePreview());
		tipBottomOffsetInput.AddFocusHandler((sender, e) => DrawColumnPreview());
		tipTopOffsetInput.AddFocusHandler((sender, e) => DrawColumnPreview());
		tipWidthInput.AddFocusHandler((sender, e) => DrawColumnPreview());
		columnScaleInput.AddFocusHandler((sender, e) => DrawColumnPreview());
		columnThicknessInput.AddFocusHandler((sender, e) => DrawColumnPreview());
		// Unlike the other column inputs, the size input refreshes the whole panel on focus and
		// blur, not just the sketch.
		columnSizeInput.AddFocusHandler((sender, e) => RefreshPanel());
		tipBottomOffsetInput.AddBlurHandler((sender, e) => DrawColumnPreview());
		tipTopOffsetInput.AddBlurHandler((sender, e) => DrawColumnPreview());
		tipWidthInput.AddBlurHandler((sender, e) => DrawColumnPreview());
		columnScaleInput.AddBlurHandler((sender, e) => DrawColumnPreview());
		columnThicknessInput.AddBlurHandler((sender, e) => DrawColumnPreview());
		columnSizeInput.AddBlurHandler((sender, e) => RefreshPanel());
		columnStartOption.AddChangedHandler((sender, e) => RefreshPanel());
		tipBottomOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		tipTopOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		tipWidthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		columnScaleInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		columnSizeInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		columnThicknessInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		braceAngleInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		braceWidthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		braceOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		braceDepthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		// The toggles refresh through their loaded handler, and the two combo boxes through their
		// changed handler.
		bridgeToggle.AddLoadedHandler((sender, e) => RefreshPanel());
		bridgeWidthInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		closeHollowEndsToggle.AddLoadedHandler((sender, e) => RefreshPanel());
		autoBracePointsToggle.AddLoadedHandler((sender, e) => RefreshPanel());
		columnShapeOption.AddChangedHandler((sender, e) => RefreshPanel());
		showColumnToggle.AddLoadedHandler((sender, e) => RefreshPanel());
		columnPreviewImage.AddReleasedHandler((sender, e) => DrawColumnPreview());
		columnEditButton.AddClickedHandler(OnColumnEditClicked);
		applyColumnButton.AddClickedHandler(OnApplyColumnClicked);
		basePlateOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		basePlateOutlineOffsetInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		basePlateHeightInput.AddScaleChangedHandler((sender, e) => RefreshPanel());
		basePlateButton.AddClickedHandler(OnBasePlateClicked);
		unifyMeshButton.AddClickedHandler((sender, e) => UnifyMesh());
	}

	protected override void SetSecondaryControlEnabled(bool enabled)
	{
		base.SetSecondaryControlEnabled(enabled);
	}

	/// <summary>
	/// If ajpy().pdw() is false nothing happens. Otherwise the active page picks one action, and
	/// each action first checks its own button's IsActive, so a disabled step does nothing here
	/// either.
	/// </summary>
	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
		if (!AppHost.ajpy().pdw())
		{
			return;
		}
		if (featureSelector.GetPath() == PlateFeature.Profile.ToString())
		{
			ApplyProfile();
			return;
		}
		if (featureSelector.GetPath() == PlateFeature.Placement.ToString())
		{
			ApplyPlacement();
			return;
		}
		if (featureSelector.GetPath() == PlateFeature.Orientation.ToString())
		{
			OrientModel();
			return;
		}
		if (featureSelector.GetPath() == PlateFeature.Tips.ToString())
		{
			ApplyColumn();
			return;
		}
		if (featureSelector.GetPath() == PlateFeature.BasePlate.ToString())
		{
			CreateBasePlate();
			return;
		}
		if (featureSelector.GetPath() == PlateFeature.UnifyMesh.ToString())
		{
			UnifyMesh();
		}
	}

	/// <summary>
	/// ResetState runs before the new model is stored, so picks, cached hits, offsets and meshes
	/// from the previous model do not carry over.
	/// </summary>
	private void SetModel(RenderContext newModel)
	{
		ResetState();
		this.model = newModel;
		modelNameItem.SetDisplayedText(newModel.ModelName);
		AppHost.ajpy().pdd.aagc();
	}

	/// <summary>
	/// The hit cache must be emptied because its keys are ray origins measured against the old
	/// model. planeSize returns to its starting value of 10.
	/// </summary>
	private void ResetState()
	{
		this.model = null;
		surfaceHitCache.Clear();
		modelNameItem.SetDisplayedText(string.Empty);
		columnMesh = null;
		tipMesh = null;
		columnMesh = null;
		braceMesh = null;
		columnCurve = null;
		columnTriangles.Clear();
		endShift = Vector2.Zero2;
		planeOrigin = Vector3.Zero2;
		planeNormal = Vector3.Zero2;
		planeSize = 10.0F;
		startOffset = Vector3.Zero2;
		secondOffset = Vector3.Zero2;
		thirdOffset = Vector3.Zero2;
		endOffset = Vector3.Zero2;
	}

	/// <summary>
	/// Refresh pass: clears debug drawing and the triangle collection, rebuilds every preview for
	/// the active tool, and sets which buttons are enabled. It does nothing while GetActiveView returns a
	/// value. IsFillingControls stays true only for the length of the pass.
	/// </summary>
	protected override void RefreshPanel()
	{
		if (AppSettings.GetActiveView() != null)
		{
			return;
		}
		// aagf receives true except while the placement mode is active.
		DebugDrawing.FlushAll();
		AppHost.ajpy().pdd.aagf(!AppSettings.IsSameTool((ModeBase)placementTool));
		// Clearing here keeps ApplyColumn from picking up triangles built in earlier passes. Every
		// pass rebuilds the tip, column and brace triangles from scratch.
		columnTriangles.Clear();
		float lineWidth = 1f;
		SKColor previewColor = SKColors.LightGray;
		IsFillingControls = true;
		// Buttons and labels are set to their idle state first, and the branches below switch back
		// on only what the current mode and data allow.
		applyProfileButton.IsActive(false);
		sketchButton.SetDisplayedText(ResourceStrings.GetString(1582387203));
		placementButton.SetDisplayedText(ResourceStrings2.mrr());
		if (featureSelector.GetPath() == PlateFeature.Profile.ToString())
		{
			DrawProfilePreview();
		}
		if (featureSelector.GetPath() == PlateFeature.Tips.ToString())
		{
			DrawColumnPreview();
		}
		placementButton.IsActive(false);
		applyPlacementButton.IsActive(false);
		// The bridge and closed-end toggles apply only to the two hollow shapes, the same test as
		// IsHollowShape.
		bridgeToggle.IsActive(columnShapeOption.GetValue() == EyewearColumnShape.CylinderHollow || columnShapeOption.GetValue() == EyewearColumnShape.ConvexHollow);
		closeHollowEndsToggle.IsActive(columnShapeOption.GetValue() == EyewearColumnShape.CylinderHollow || columnShapeOption.GetValue() == EyewearColumnShape.ConvexHollow);
		unifyMeshButton.IsActive(false);
		if (model != null && model.GetChildren().Count > 0)
		{
			unifyMeshButton.IsActive(true);
		}
		// Sketch branch. BuildProfileOutline returns null unless the picks outline the surface
		// completely. profileMesh is rebuilt, and the apply button enabled, only when the show
		// toggle is checked as well.
		if (AppSettings.IsSameTool(sketchTool))
		{
			sketchButton.SetDisplayedText(ResourceStrings2.ksf());
			List<OutlineNode> outline = BuildProfileOutline();
			if (outline != null)
			{
				if (showProfileToggle.IsChecked())
				{
					applyProfileButton.IsActive(true);
					profileMesh = BuildProfileMesh(outline);
					AppHost.ajpy().pdd.aafr(profileMesh, Matrix4.None2, previewColor, lineWidth);
				}
			}
		}
		// Placement needs exactly one marker part. With none or several, both placement buttons
		// stay disabled.
		List<SupportPart> markerParts = GetMarkerParts();
		if (markerParts.Count == 1)
		{
			placementButton.IsActive(true);
			if (AppSettings.IsSameTool((ModeBase)placementTool))
			{
				placementButton.SetDisplayedText(ResourceStrings2.ksf());
				applyPlacementButton.IsActive(true);
				// The shared plane shape aacj is reused when present. Otherwise one is made from
				// the stored normal, origin and size, stored back and committed. The preview then
				// mirrors the part's first child through that shape's world start point and
				// direction.
				PlaneGeometryShape plane = AppHost.ajpy().pdd.aacj;
				if (plane == null)
				{
					plane = new PlaneGeometryShape(model, planeNormal, planeOrigin, planeSize);
					AppHost.ajpy().pdd.aacj = plane;
					AppSettings.ViewOptions.CommitSelection();
				}
				Matrix4 placement = MatrixFactory.MirrorMatrix(plane.ToWorldPoint(plane.StartPoint), plane.TransformDirection(plane.PlaneNormal));
				AppHost.ajpy().pdd.aafr(markerParts[0].GetChildren().First(), placement, previewColor, lineWidth);
			}
		}
		columnEditButton.SetDisplayedText(ResourceStrings.GetString(1582389490));
		applyColumnButton.IsActive(false);
		// TopCenter uses only the size input, and FromTip only the three tip inputs.
		columnSizeInput.IsActive(columnStartOption.GetValue() == EyewearColumnStart.TopCenter);
		tipBottomOffsetInput.IsActive(columnStartOption.GetValue() == EyewearColumnStart.FromTip);
		tipTopOffsetInput.IsActive(columnStartOption.GetValue() == EyewearColumnStart.FromTip);
		tipWidthInput.IsActive(columnStartOption.GetValue() == EyewearColumnStart.FromTip);
		if (AppSettings.IsSameTool(editTool) && model != null)
		{
			// Brace picks are the entries whose label contains the brace resource text. Column
			// start picks are unlabeled, so the two sets never overlap.
			List<ItemModel> bracePoints = ((IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs)
				.Where(m => m.GetLabel() != null && m.GetLabel().Contains(ResourceStrings.GetString(1582388905)))
				.ToList();
			List<ItemModel> startPoints = GetColumnStartPoints(columnStartOption.GetValue(), columnSizeInput.Ratio());
			// With fewer than three start points, aagd runs and every curve offset is zeroed, so
			// the next curve starts undragged. ToOutlineNodes then returns null and the rest of
			// the branch is skipped.
			if (startPoints.Count < 3)
			{
				AppHost.ajpy().pdd.aagd();
				endShift = Vector2.Zero2;
				startOffset = Vector3.Zero2;
				secondOffset = Vector3.Zero2;
				thirdOffset = Vector3.Zero2;
				endOffset = Vector3.Zero2;
			}
			columnEditButton.SetDisplayedText(ResourceStrings2.ksf());
			List<OutlineNode> nodes = ToOutlineNodes(startPoints);
			if (nodes != null && nodes.Count > 2)
			{
				// The curve must be built before the preview, the column mesh and the braces,
				// which all read columnCurve.
				BuildColumnCurve(nodes);
				DrawCurvePreview(nodes);
				// With TipShape, BuildColumnRings returns a single ring: the start outline offset
				// by half the tip width in its fitted plane.
				List<Vector3> tipRing = BuildColumnRings(nodes, tipWidthInput.Ratio(), EyewearColumnShape.TipShape, Vector3.Zero2)[0];
				// The tip outline is drawn 0.01 along the first node's normal, and only in FromTip
				// mode.
				Vector3 lift = 0.01f * nodes[0].Normal;
				if (columnStartOption.GetValue() == EyewearColumnStart.FromTip)
				{
					for (int i = 0; i < tipRing.Count; i++)
					{
						int next = (i + 1) % tipRing.Count;
						AppHost.ajpy().pdd.aaft(tipRing[i] + lift, tipRing[next] + lift, SKColors.Red, 3f);
					}
				}
				if (showColumnToggle.IsChecked())
				{
					applyColumnButton.IsActive(true);
					if (columnStartOption.GetValue() == EyewearColumnStart.FromTip)
					{
						tipMesh = BuildTipMesh(tipRing, nodes);
						AppHost.ajpy().pdd.aafr(tipMesh, Matrix4.None2, previewColor, lineWidth);
					}
					Vector3 normal = nodes[0].Normal;
					// The rings are shifted along the first node's normal by the tip top offset
					// less 0.01, the same amount BuildColumnCurve adds to its first control point,
					// so the sweep starts at the curve's start.
					List<List<Vector3>> rings = BuildColumnRings(nodes, columnThicknessInput.Ratio(), columnShapeOption.GetValue(), normal * (tipTopOffsetInput.Ratio() - 0.01f));
					// Ring width is the thickness, while BuildColumnMesh gets twice the thickness
					// as the distance by which a closed hollow end recesses its inner wall.
					columnMesh = BuildColumnMesh(rings, columnCurve, columnShapeOption.GetValue(), columnThicknessInput.Ratio() * 2f, columnScaleInput.Ratio(), bridgeToggle.IsChecked(), bridgeWidthInput.Ratio(), closeHollowEndsToggle.IsChecked());
					SKColor columnColor = previewColor;
					if (columnBelowPlate)
					{
						applyColumnButton.IsActive(false);
						columnColor = SKColors.Red;
					}
					AppHost.ajpy().pdd.aafr(columnMesh, Matrix4.None2, columnColor, lineWidth);
				}
				// Automatic brace points are added only when fewer than four braces were picked,
				// the curve starts higher than 50, and the toggle is checked. Exactly four
				// candidates, two per marker part, are needed.
				if (bracePoints.Count < 4 && columnCurve != null && columnCurve.StartPoint.Height > 50f && autoBracePointsToggle.IsChecked())
				{
					List<ItemModel> candidates = FindBracePoints();
					if (candidates.Count == 4)
					{
						// For each marker part: with no existing point, both of its candidates are
						// added; with one, the candidate farthest from it is added. For example,
						// with a point at height 60 and candidates at 58 and 20, distances are 2
						// and 40, so the one at 20 is added. Parts that already have two are left
						// alone.
						foreach (SupportPart part in GetMarkerParts())
						{
							string label = ResourceStrings.GetString(1582389398) + part.Id.ToString();
							int existing = bracePoints.Count(m => m.GetLabel().Equals(label));
							if (existing == 0)
							{
								foreach (ItemModel candidate in candidates)
								{
									if (candidate.GetLabel().Equals(label))
									{
										// The candidates join only this local list, not the pick
										// store, so they are recomputed on every refresh.
										bracePoints.Add(candidate);
									}
								}
								continue;
							}
							if (existing == 1)
							{
								ItemModel present = bracePoints.FirstOrDefault(m => m.GetLabel().Equals(label));
								ItemModel farthest = null;
								float maxDistance = float.MinValue;
								foreach (ItemModel candidate in candidates.Where(m => m.GetLabel().Equals(label)))
								{
									float distance = (present.PointPosition - candidate.PointPosition).Length();
									if (distance > maxDistance)
									{
										farthest = candidate;
										maxDistance = distance;
									}
								}
								if (farthest != null)
								{
									bracePoints.Add(farthest);
								}
							}
						}
					}
				}
				// Each brace point gets a guide line to the curve, and with the show toggle
				// checked a brace mesh is added to columnTriangles.
				if (bracePoints.Count > 0)
				{
					List<Vector3> anchors = bracePoints.Select(m => m.PointPosition).ToList();
					DrawBraceLines(anchors, columnCurve, braceAngleInput.Ratio());
					if (showColumnToggle.IsChecked())
					{
						braceMesh = BuildBraceMesh(bracePoints, braceAngleInput.Ratio(), columnCurve, braceWidthInput.Ratio(), braceDepthInput.Ratio(), braceOffsetInput.Ratio());
						AppHost.ajpy().pdd.aafr(braceMesh, Matrix4.None2, previewColor, lineWidth);
					}
				}
			}
		}
		if (featureSelector.GetPath() == PlateFeature.BasePlate.ToString())
		{
			// The outline comes from column parts already applied, and is closed back to its first
			// point by the modulo and drawn at height 0.02.
			List<Vector2> outline = GetBasePlateOutline(basePlateOutlineOffsetInput.Ratio());
			if (outline.Count > 0)
			{
				for (int i = 0; i < outline.Count; i++)
				{
					int next = (i + 1) % outline.Count;
					AppHost.ajpy().pdd.aaft(new Vector3(outline[i], 0.02f), new Vector3(outline[next], 0.02f), SKColors.Red, 3f);
				}
			}
		}
		IsFillingControls = false;
		// ChangedMessage is sent only after IsFillingControls has been cleared again.
		EventBus.Instance().Send<ChangedMessage>(new ChangedMessage());
	}

	private void OnRefresh(RefreshEvent e)
	{
		RefreshPanel();
	}

	/// <summary>
	/// The context target's owner becomes the model only when none is set. An existing model is
	/// kept.
	/// </summary>
	private void OnContext(ContextEvent e)
	{
		if (model == null)
		{
			SetModel(e.Target.Owner);
		}
		RefreshPanel();
	}

	private void OnDocumentLoaded(DocumentLoadedArgs e)
	{
		// The model is reset when none is set, when there are no picks (alvt() returns 0, even for
		// the same model, which clears all state), or when there are picks but the loaded model
		// differs.
		if (model == null)
		{
			SetModel(e.Model);
		}
		if (AppHost.ajpy().pdd.aabw.alvt() == 0)
		{
			SetModel(e.Model);
		}
		if (AppHost.ajpy().pdd.aabw.alvt() > 0 && !ReferenceEquals(model, e.Model))
		{
			SetModel(e.Model);
		}
		// In sketch and edit modes the hit becomes an unlabeled pick with its normal, added as an
		// undo step, so each pick can be undone. In placement mode the tool is pointed at the hit
		// and given the detected axis instead.
		if (AppSettings.IsSameTool(sketchTool))
		{
			AppSettings.UndoHistory.AddStep(new ParameterBinding(new ItemModel(e.Model, e.HitPoint, e.HitNormal, null, null, 0.5f)), false);
		}
		else if (AppSettings.IsSameTool((ModeBase)placementTool))
		{
			placementTool.SetModel(model, e.HitPoint);
			placementTool.UpdatePlane(null, DetectPlaneNormal());
		}
		else if (AppSettings.IsSameTool(editTool))
		{
			AppSettings.UndoHistory.AddStep(new ParameterBinding(new ItemModel(e.Model, e.HitPoint, e.HitNormal, null, null, 0.5f)), false);
		}
		RefreshPanel();
	}

	private void OnPointPicked(PointPickedEvent e)
	{
		// Picks here feed braces only, so outside edit mode they are ignored.
		if (!AppSettings.IsSameTool(editTool))
		{
			return;
		}
		if (model == null)
		{
			SetModel(e.store);
		}
		if (!ReferenceEquals(e.store, model))
		{
			SetModel(e.store);
		}
		// The label is the brace resource text plus the owning part's id, the same form
		// FindBracePoints uses. Manual and automatic brace points therefore group by part in
		// BuildBraceMesh.
		string selectionId = ResourceStrings.GetString(1582389398) + e.owner.Id.ToString();
		ItemModel picked = new ItemModel(e.store, e.position, Vector3.Zero2, selectionId, null, 0.5f);
		SupportBatch batch = new SupportBatch();
		batch.Add(new ParameterBinding(picked));
		Func<ItemModel, bool> hasSelectionId = m => GeometryExtensions.ToStringOrEmpty(m.GetLabel()).Equals(selectionId);
		// If the part already has two brace points, the one nearer the new pick is wrapped in a
		// ContextPublisher in the same batch. With squared distances 4 and 25 the first is chosen,
		// and a tie goes to the last.
		if (((IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).Count(hasSelectionId) == 2)
		{
			ItemModel first = ((IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).Where(hasSelectionId).First();
			ItemModel last = ((IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).Where(hasSelectionId).Last();
			float firstDistance = (first.PointPosition - picked.PointPosition).LengthSquared();
			float lastDistance = (last.PointPosition - picked.PointPosition).LengthSquared();
			if (firstDistance < lastDistance)
			{
				batch.Add(new ContextPublisher(first));
			}
			else
			{
				batch.Add(new ContextPublisher(last));
			}
		}
		// The pick and any ContextPublisher go into one batch, forming one undo step.
		AppSettings.UndoHistory.AddStep(batch, false);
		RefreshPanel();
	}

	private void OnChanged(ChangedEventArgs e)
	{
	}

	/// <summary>
	/// Returns only SupportPart children whose lower-cased name contains the marker resource text.
	/// The text is compared as stored, so upper-case letters in it could never match.
	/// </summary>
	private List<SupportPart> GetMarkerParts()
	{
		List<SupportPart> parts = new List<SupportPart>();
		if (model == null)
		{
			return parts;
		}
		foreach (ChildItem child in model.GetChildren())
		{
			if (!(child is SupportPart part))
			{
				continue;
			}
			if (child.ItemName.ToLower().Contains(ResourceStrings.GetString(1582389432)))
			{
				parts.Add(part);
			}
		}
		return parts;
	}

	private void OnApplyPlacementClicked(object sender, EventArgs e)
	{
		ApplyPlacement();
	}

	private void OnPlacementClicked(object sender, EventArgs e)
	{
		// The button toggles. A second click leaves placement, calls aagf(true) and refreshes.
		if (AppSettings.IsSameTool((ModeBase)placementTool))
		{
			AppSettings.ResetTool();
			AppHost.ajpy().pdd.aagf(true);
			RefreshPanel();
			return;
		}
		placementTool.SetModel(model, null);
		placementTool.UpdatePlane(null, DetectPlaneNormal());
		AppSettings.SetTool(placementTool, false);
	}

	/// <summary>
	/// Picks the axis of the box's largest extent, and planeSize becomes half the largest
	/// dimension. Size (30,10,5) gives UnitX and 15. A tie such as (10,10,5) fails both strict
	/// tests and falls through to UnitZ.
	/// </summary>
	private Vector3 DetectPlaneNormal()
	{
		BoundingBox bounds = model.GetPrimaryBox();
		this.planeSize = bounds.LargestDimension() / 2.0F;
		if (bounds.Size().X > bounds.Size().Y)
		{
			if (bounds.Size().X > bounds.Size().Height)
			{
				this.planeNormal = Vector3.UnitX;
				return this.planeNormal;
			}
		}
		if (bounds.Size().Y > bounds.Size().X && bounds.Size().Y > bounds.Size().Height)
		{
			this.planeNormal = Vector3.UnitY;
			return this.planeNormal;
		}
		this.planeNormal = Vector3.UnitZ;
		return this.planeNormal;
	}

	/// <summary>
	/// Runs only in placement mode with exactly one marker part. A copy of that part is transformed to
	/// the stored plane and added as a command, so the change can be undone.
	/// </summary>
	private void ApplyPlacement()
	{
		if (!applyPlacementButton.IsActive())
		{
			return;
		}
		if (!AppSettings.IsSameTool((ModeBase)placementTool))
		{
			return;
		}
		if (this.model == null)
		{
			return;
		}
		List<SupportPart> list = GetMarkerParts();
		if (list.Count != 1)
		{
			return;
		}
		// The marker part is cloned, so the original remains and the mirrored copy is added beside
		// it.
		SupportPart part = (SupportPart)list[0].Clone();
		Matrix4 transform = MatrixFactory.MirrorMatrix(this.planeOrigin, this.planeNormal);
		// The matrix and the winding flip are applied in that order, both to the clone's first
		// child.
		part.GetChildren().First().ApplyMatrix(transform);
		part.GetChildren().First().FlipWinding();
		ModelCommand command = new ModelCommand(this.model, part);
		AppSettings.UndoHistory.AddStep(command, false);
		// Leaving the mode ends placement after one successful apply.
		AppSettings.ResetTool();
	}

	private void OnSketchClicked(object sender, EventArgs e)
	{
		if (AppSettings.IsSameTool(sketchTool))
		{
			AppSettings.ResetTool();
			return;
		}
		AppSettings.SetTool(sketchTool, false);
	}

	public void OnToolReady()
	{
	}

	private void OnApplyProfileClicked(object sender, EventArgs e)
	{
		ApplyProfile();
	}

	private void ApplyProfile()
	{
		// The button is active only after a refresh in sketch mode built a profile mesh with the
		// show toggle checked.
		if (!this.applyProfileButton.IsActive())
		{
			return;
		}
		if (this.profileMesh != null)
		{
			this.profileMesh.SetSafeColor(AppSettings.GetAppSettings().NodeLineColor);
			SupportPart part = new SupportPart(this.model, (Mesh)this.profileMesh, ResourceStrings.GetString(1582389421));
			ModelCommand command = new ModelCommand(this.model, part);
			AppSettings.UndoHistory.AddStep(command, false);
		}
		// The mode is reset even when no mesh existed.
		AppSettings.ResetTool();
	}

	public void ApplyStoredParams()
	{
		// The plane is copied only if the shared shape exists. The refresh that follows uses the
		// stored values.
		if (AppHost.ajpy().pdd.aacj != null)
		{
			PlaneGeometryShape plane = AppHost.ajpy().pdd.aacj;
			planeOrigin = plane.ToWorldPoint(plane.StartPoint);
			planeNormal = plane.TransformDirection(plane.PlaneNormal);
		}
		RefreshPanel();
	}

	private void OnEditStart(EditStartEvent e)
	{
		// On a drag start the offset is recorded and the panel refreshed. OnEditState only
		// records, and the next refresh applies it.
		if (AppSettings.IsSameTool(editTool))
		{
			UpdateCurveOffsets();
			RefreshPanel();
		}
	}

	private void OnEditState(EditStateEvent e)
	{
		if (AppSettings.IsSameTool(editTool))
		{
			UpdateCurveOffsets();
		}
	}

	private void UpdateCurveOffsets()
	{
		// The marker that reports GetIsEnabled decides which offset is stored. Any label other than the
		// first three names goes to the end offset.
		MarkerItem marker = ((IEnumerable<MarkerItem>)AppHost.ajpy().pdd.aabr).FirstOrDefault(m => m.GetIsEnabled());
		if (marker == null)
		{
			return;
		}
		if (marker.GetText() == ResourceStrings.GetString(1582389072))
		{
			startOffset = marker.DragOffset;
			return;
		}
		if (marker.GetText() == ResourceStrings.GetString(1582389067))
		{
			secondOffset = marker.DragOffset;
			return;
		}
		if (marker.GetText() == ResourceStrings.GetString(1582389058))
		{
			thirdOffset = marker.DragOffset;
			return;
		}
		// The stored DragOffset is added to the matching control point in BuildColumnCurve on the
		// next refresh.
		endOffset = marker.DragOffset;
	}

	private List<OutlineNode> BuildProfileOutline()
	{
		// At least two picks and a model are needed.
		if (AppHost.ajpy().pdd.aabw.alvt() < 2)
		{
			return null;
		}
		if (model == null)
		{
			return null;
		}
		DebugDrawing.FlushAll();
		List<OutlineNode> nodes = new List<OutlineNode>();
		foreach (ItemModel point in AppHost.ajpy().pdd.aabw.alvs)
		{
			nodes.Add(new OutlineNode
			{
				Position = point.PointPosition,
				Normal = point.PointNormal
			});
		}
		// The picks are put in order around their centroid before neighbors are paired, with the
		// last paired back to the first.
		nodes = SortByAngle(nodes);
		int segments = 5;
		float probeDepth = 10f;
		bool allSegmentsHit = true;
		List<OutlineNode> refined = new List<OutlineNode>();
		// Each edge is sampled at four interior points, j = 1 to 4 of 5. A ray runs from a point
		// 10 along the interpolated normals toward the straight chord. With ends (0,0,0) and
		// (10,0,0) and normals up, samples sit at x = 2, 4, 6, 8 with origins at height 10.
		for (int i = 0; i < nodes.Count; i++)
		{
			int next = (i + 1) % nodes.Count;
			int afterNext = (i + 2) % nodes.Count;
			int previous = (i + nodes.Count - 1) % nodes.Count;
			Vector3 start = nodes[i].Position;
			Vector3 end = nodes[next].Position;
			Vector3 probeStart = nodes[i].Position + nodes[i].Normal * probeDepth;
			Vector3 probeEnd = nodes[next].Position + nodes[next].Normal * probeDepth;
			float segmentLength = (start - end).Length() / segments;
			Vector3 step = segmentLength * (end - start).Normalized();
			float probeSegmentLength = (probeStart - probeEnd).Length() / segments;
			Vector3 probeStep = probeSegmentLength * (probeEnd - probeStart).Normalized();
			List<Entity> hits = new List<Entity>();
			for (int j = 1; j < segments; j++)
			{
				Vector3 target = start + (float)j * step;
				Vector3 origin = probeStart + (float)j * probeStep;
				Entity? hit = FindSurfaceHit(origin, target);
				if (hit.HasValue)
				{
					hits.Add(hit.Value);
				}
			}
			bool sharpCorner = false;
			Vector3 previousPoint = nodes[previous].Position;
			Vector3 afterNextPoint = nodes[afterNext].Position;
			float maxAngle = 90f;
			// An edge counts as a sharp corner when, with more than two nodes, both its start
			// angle (toward the previous node) and its end angle (toward the node after next) are
			// under 90 degrees.
			if (MathUtil.AngleBetween(end - start, previousPoint - start) < maxAngle && MathUtil.AngleBetween(start - end, afterNextPoint - end) < maxAngle && nodes.Count > 2)
			{
				sharpCorner = true;
			}
			// A kept edge adds its start node and the four hit centers with their face normals. A
			// miss or a sharp corner on any edge discards the whole outline.
			if (hits.Count == segments - 1 && !sharpCorner)
			{
				refined.Add(nodes[i]);
				foreach (Entity hit in hits)
				{
					refined.Add(new OutlineNode
					{
						Position = hit.GetCenter(),
						Normal = hit.HitMesh.GetWorldFaceNormal(hit.TriangleIndex)
					});
				}
				AppHost.ajpy().pdd.aaft(start, hits[0].GetCenter(), SKColors.Red, 3f);
				for (int k = 0; k < hits.Count - 1; k++)
				{
					int nextHit = (k + 1) % hits.Count;
					AppHost.ajpy().pdd.aaft(hits[k].GetCenter(), hits[nextHit].GetCenter(), SKColors.Red, 3f);
				}
				AppHost.ajpy().pdd.aaft(hits[hits.Count - 1].GetCenter(), end, SKColors.Red, 3f);
			}
			else
			{
				allSegmentsHit = false;
			}
		}
		// The refined outline is returned only when every edge passed, more than ten picks exist
		// and the show toggle is active. Ten or fewer picks give null.
		if (allSegmentsHit && nodes.Count > 10 && showProfileToggle.IsActive())
		{
			refined = SortByAngle(refined);
			return refined;
		}
		return null;
	}

	private List<OutlineNode> SortByAngle(List<OutlineNode> nodes)
	{
		// With no fitted plane the list comes back in its given order.
		AxiralleToor? plane = GeometryIntersection.FitPlane(nodes.Select(n => n.Position).ToList());
		if (!plane.HasValue)
		{
			return nodes;
		}
		Vector3 center = Vector3.Zero2;
		foreach (OutlineNode node in nodes)
		{
			// The centroid is the mean of the raw positions, not of their projections.
			center += 1f / nodes.Count * node.Position;
		}
		Tuple<Vector3, Vector3> axes = plane.Value.GetPlaneAxes();
		// Besides sorting, this writes ProjectedPosition, PlanePoint and Angle onto each node.
		// Atan2 gives angles in (-π, π], so the order runs once around the centroid.
		foreach (OutlineNode node in nodes)
		{
			node.ProjectedPosition = plane.Value.ProjectToPlane(node.Position);
			Vector2 projected = default(Vector2);
			projected.X = Vector3.Dot(node.ProjectedPosition - center, axes.Item1);
			projected.Y = Vector3.Dot(node.ProjectedPosition - center, axes.Item2);
			node.PlanePoint = projected;
			node.Angle = Math.Atan2((double)projected.Y, (double)projected.X);
		}
		return nodes.OrderBy(n => n.Angle).ToList();
	}

	private FaceMesh BuildProfileMesh(List<OutlineNode> outline)
	{
		AxiralleToor? plane = GeometryIntersection.FitPlane(outline.Select(n => n.Position).ToList());
		if (!plane.HasValue)
		{
			return null;
		}
		Vector3 center = Vector3.Zero2;
		foreach (OutlineNode node in outline)
		{
			center = center + 1f / outline.Count * node.Position;
		}
		float innerOffset = rimInnerOffsetInput.Ratio();
		float rimWidth = rimWidthInput.Ratio();
		float outerOffset = rimOuterOffsetInput.Ratio();
		float lipDepth = lipDepthInput.Ratio();
		float lipWidth = lipWidthInput.Ratio();
		float capOffset = capOffsetInput.Ratio();
		List<Vector3> innerA = new List<Vector3>();
		List<Vector3> innerB = new List<Vector3>();
		List<Vector3> outerA = new List<Vector3>();
		List<Vector3> outerB = new List<Vector3>();
		List<Vector3> lipA = new List<Vector3>();
		List<Vector3> lipB = new List<Vector3>();
		List<Triangle> triangles = new List<Triangle>();
		// Per node, inward points at the centroid and side is across the edge, roughly out of the
		// outline's plane. Each ring pair sits half its width on either side, so a rim width of 1
		// puts A and B 0.5 apart from the node's line.
		for (int i = 0; i < outline.Count; i++)
		{
			int next = (i + 1) % outline.Count;
			Vector3 inward = (center - outline[i].Position).Normalized();
			Vector3 side = Vector3.Cross(outline[next].Position - outline[i].Position, inward).Normalized();
			// The inner pair lies innerOffset away from the centroid, the outer pair outerOffset
			// toward it, and the lip pair a further lipDepth inward, spread by lipWidth.
			innerA.Add(outline[i].Position - inward * innerOffset + side * 0.5f * rimWidth);
			innerB.Add(outline[i].Position - inward * innerOffset - side * 0.5f * rimWidth);
			outerA.Add(outline[i].Position + inward * outerOffset + side * 0.5f * rimWidth);
			outerB.Add(outline[i].Position + inward * outerOffset - side * 0.5f * rimWidth);
			lipA.Add(outline[i].Position + inward * (outerOffset + lipDepth) + side * 0.5f * lipWidth);
			lipB.Add(outline[i].Position + inward * (outerOffset + lipDepth) - side * 0.5f * lipWidth);
		}
		// Five stitched bands link the rings into the rim and lip.
		triangles.AddRange(ContourBuilder.StitchRings(innerA, innerB, true));
		triangles.AddRange(ContourBuilder.StitchRings(outerA, innerA, true));
		triangles.AddRange(ContourBuilder.StitchRings(innerB, outerB, true));
		triangles.AddRange(ContourBuilder.StitchRings(outerA, lipA, false));
		triangles.AddRange(ContourBuilder.StitchRings(outerB, lipB, true));
		Vector3 lipACenter = Vector3.Zero2;
		foreach (Vector3 point in lipA)
		{
			lipACenter += 1f / outline.Count * point;
		}
		Vector3 lipBCenter = Vector3.Zero2;
		foreach (Vector3 point in lipB)
		{
			lipBCenter += 1f / outline.Count * point;
		}
		// Each lip is closed by a fan to a cap point on its own side of the fitted plane, half the
		// cap offset from the centroid. A lip center lying in the plane has sign 0, which puts its
		// cap point at the centroid.
		int sideA = Math.Sign(plane.Value.DistanceToPlane(lipACenter));
		int sideB = Math.Sign(plane.Value.DistanceToPlane(lipBCenter));
		Vector3 capA = center + (float)sideA * plane.Value.GetNormal() * 0.5f * capOffset;
		Vector3 capB = center + (float)sideB * plane.Value.GetNormal() * 0.5f * capOffset;
		for (int i = 0; i < lipA.Count; i++)
		{
			int next = (i + 1) % lipA.Count;
			triangles.Add(new Triangle(lipA[i], lipA[next], capA));
			triangles.Add(new Triangle(lipB[next], lipB[i], capB));
		}
		return new FaceMesh(AppSettings.GetAppSettings().NodeLineColor, triangles);
	}

	private Entity? FindSurfaceHit(Vector3 origin, Vector3 target)
	{
		if (model == null)
		{
			return null;
		}
		if (surfaceHitCache.ContainsKey(origin))
		{
			return surfaceHitCache[origin];
		}
		// Rays are cast only against the model's first mesh.
		List<Entity> hits = model.GetTracer().CastRay(new Ray(origin, target - origin), model.GetMeshList().First());
		if (hits == null || hits.Count == 0)
		{
			return null;
		}
		// The nearest hit by GetDistance is used when the ray crosses the mesh more than once.
		Entity nearest = hits.OrderBy(h => h.GetDistance()).FirstOrDefault();
		// Misses return before this line, so only hits are cached.
		surfaceHitCache.Add(origin, nearest);
		return nearest;
	}

	private void DrawProfilePreview()
	{
		// The sketch width follows the panel less 20 and is fixed at 400 when HasWindows is set. Widths
		// outside 1 to 1999 skip drawing.
		int width = profilePreviewSettings.Order() - 20;
		if (AppHost.HasWindows)
		{
			width = 400;
		}
		int height = 150;
		if (width <= 0 || width >= 2000)
		{
			return;
		}
		SKBitmap bitmap = new SKBitmap(width, height, false);
		float w = bitmap.Width;
		float h = bitmap.Height;
		// With w = 400 and h = 150: left 33.3, middle 200, lip start 266.7, right 366.7; top 37.5,
		// lip top 50, lip bottom 100, bottom 112.5; gaps 16.7 and 18.75.
		float left = w / 12f;
		float middle = w / 2f;
		float lipStart = w / 2f + w / 6f;
		float right = w - w / 12f;
		float top = h / 4f;
		float lipTop = h / 4f + h / 12f;
		float lipBottom = h / 4f + h / 2f - h / 12f;
		float bottom = h / 2f + h / 4f;
		float gapX = w / 24f;
		float gapY = h / 8f;
		SKPoint topLeft = new SKPoint(left, top);
		SKPoint topMiddle = new SKPoint(middle, top);
		SKPoint lipTopStart = new SKPoint(lipStart, lipTop);
		SKPoint lipTopEnd = new SKPoint(right, lipTop);
		SKPoint lipBottomEnd = new SKPoint(right, lipBottom);
		SKPoint lipBottomStart = new SKPoint(lipStart, lipBottom);
		SKPoint bottomMiddle = new SKPoint(middle, bottom);
		SKPoint bottomLeft = new SKPoint(left, bottom);
		SKPoint wallTopLeft = new SKPoint(right - gapX, 0f);
		SKPoint wallTopRight = new SKPoint(w, 0f);
		SKPoint wallBottomRight = new SKPoint(w, h);
		SKPoint wallBottomLeft = new SKPoint(right - gapX, h);
		using (SKCanvas canvas = new SKCanvas(bitmap))
		{
			canvas.Clear();
			// The full-height block from right less gapX to the edge stands for the wall. The
			// eight-point polygon is the rim with its lip.
			SKPoint[] wall = new SKPoint[] { wallTopLeft, wallTopRight, wallBottomRight, wallBottomLeft };
			BitmapHelpers.DrawPolygon(canvas, wall, AppSettings.GetAppSettings().ObjectDefaultColor, true, true);
			SKPoint[] profile = new SKPoint[] { bottomLeft, bottomMiddle, lipBottomStart, lipBottomEnd, lipTopEnd, lipTopStart, topMiddle, topLeft };
			BitmapHelpers.DrawPolygon(canvas, profile, AppSettings.GetAppSettings().NodeLineColor, true, true);
			// Each dimension line takes the highlight color when its input's IsReady returns true,
			// and black otherwise.
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(rimInnerOffsetInput.IsReady()), canvas, new SKPoint(right - gapX, gapY), new SKPoint(right, gapY), null);
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(rimWidthInput.IsReady()), canvas, new SKPoint(right + gapX, lipTop), new SKPoint(right + gapX, lipBottom), null);
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(rimOuterOffsetInput.IsReady()), canvas, new SKPoint(lipStart, lipTop - gapY), new SKPoint(right, lipTop - gapY), null);
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(lipDepthInput.IsReady()), canvas, new SKPoint(middle, lipTop - gapY), new SKPoint(lipStart, lipTop - gapY), null);
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(capOffsetInput.IsReady()), canvas, new SKPoint(gapX, top), new SKPoint(gapX, bottom), null);
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(lipWidthInput.IsReady()), canvas, new SKPoint(middle, top), new SKPoint(middle, bottom), null);
		}
		profilePreviewImage.Image(bitmap);
		profilePreviewImage.Order(bitmap.Width);
		profilePreviewImage.Priority(bitmap.Height);
	}

	private SKColor GetDimensionColor(bool highlighted)
	{
		if (highlighted)
		{
			return AppSettings.GetAppSettings().SelectionColor;
		}
		return SKColors.Black;
	}

	private void OnOrientClicked(object sender, EventArgs e)
	{
		OrientModel();
	}

	private void OrientModel()
	{
		if (!orientButton.IsActive())
		{
			return;
		}
		if (model == null)
		{
			// Without a model the error logger gets the ResourceStrings2.mij() text and nothing is
			// oriented.
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.mij());
			return;
		}
		ApplyOrientation(model, tiltInput.Ratio(), turnInput.Ratio(), heightInput.Ratio(), flipSideChoice.GetChosenIndex() == 0, pitchAxisChoice.GetChosenIndex() == 0);
		// Orient stays disabled until an undo or a DimensionsEvent enables it again.
		orientButton.IsActive(false);
		undoOrientButton.IsActive(true);
	}

	private void OnUndoOrientClicked(object sender, EventArgs e)
	{
		// This runs the general Undo command, so it undoes whatever step is last in the history.
		CommandRegistry.Undo.PerformClick();
		RefreshPanel();
		orientButton.IsActive(true);
		undoOrientButton.IsActive(false);
	}

	private void OnDimensions(DimensionsEvent e)
	{
		orientButton.IsActive(true);
	}

	private void ApplyOrientation(RenderContext target, float tilt, float turn, float height, bool flip, bool alongX)
	{
		// The center is taken from the first mesh before any change and re-rotated after each
		// alignment, since AlignRotation and ApplyTilt compare it with the transformed box.
		Vector3 meshCenter = target.GetMeshList().First().GetTransformedCenter();
		Matrix4 transform = Matrix4.None2;
		// One composite matrix is built step by step. Each later step re-measures the box under
		// the matrix so far, so the order of the steps matters.
		AlignLongestAxis(target, ref transform);
		Vector3 center = Vector3.Rotate(meshCenter, transform);
		AlignRotation(target, center, flip, ref transform);
		AlignPitch(target, alongX, ref transform);
		center = Vector3.Rotate(meshCenter, transform);
		ApplyTilt(target, tilt, turn, center, ref transform);
		ApplyHeight(target, height, ref transform);
		// The flag is set only around ApplyBrushToAll and cleared right after, so the model transform is
		// applied in that mode alone.
		AppSettings.InTransformBatch = true;
		target.ApplyBrushToAll(transform);
		AppSettings.InTransformBatch = false;
		// RunWorkflowUpdate runs once the matrix has been applied and the flag cleared.
		AppSettings.RunWorkflowUpdate(false);
	}

	private void AlignLongestAxis(RenderContext target, ref Matrix4 transform)
	{
		BoundingBox bounds = target.GetPrimaryBox();
		char longest;
		// Strict comparisons: a tie for the largest extent, or a largest Z, leaves the matrix
		// unchanged.
		if (bounds.Size().X > bounds.Size().Y && bounds.Size().X > bounds.Size().Height)
		{
			longest = 'x';
		}
		else if (bounds.Size().Y > bounds.Size().X && bounds.Size().Y > bounds.Size().Height)
		{
			longest = 'y';
		}
		else
		{
			longest = 'z';
		}
		if (longest == 'z')
		{
			return;
		}
		char secondary = '0';
		bool swap = false;
		if (longest == 'x')
		{
			if (bounds.Size().Height > bounds.Size().Y)
			{
				secondary = 'z';
			}
			else
			{
				secondary = 'y';
				swap = true;
			}
		}
		else if (bounds.Size().X > bounds.Size().Height)
		{
			secondary = 'x';
			swap = true;
		}
		else
		{
			secondary = 'z';
		}
		// Whichever secondary axis is found, a longest X ends in the rotation (0,90,0) and a
		// longest Y in (90,0,0), both about the box center.
		if (swap)
		{
			if (secondary == 'y')
			{
				transform = transform * MatrixFactory.RotateAroundAxis(0f, 90f, 0f, bounds.Center());
				return;
			}
			transform = transform * MatrixFactory.RotateAroundAxis(90f, 0f, 0f, bounds.Center());
			return;
		}
		if (longest == 'y')
		{
			transform = transform * MatrixFactory.RotateAroundAxis(90f, 0f, 0f, bounds.Center());
			return;
		}
		transform = transform * MatrixFactory.RotateAroundAxis(0f, 90f, 0f, bounds.Center());
	}

	public void AlignRotation(RenderContext target, Vector3 center, bool flip, ref Matrix4 transform)
	{
		BoundingBox bounds = target.GetPrimaryBox().Clone();
		bounds.TransformCorners(transform);
		float angle = 0f;
		// The center's sign is measured from the world origin. A box wider in X rotates 180 when
		// the product X·Y is negative and flip is set, or non-negative and flip is clear.
		// Otherwise flip rotates only for a positive product. Center (5,-3) with flip set gives
		// -15, so it turns.
		if (bounds.Size().X > bounds.Size().Y)
		{
			if (center.X * center.Y < 0f)
			{
				if (flip)
				{
					angle = 180f;
				}
			}
			else if (!flip)
			{
				angle = 180f;
			}
		}
		else if (center.X * center.Y > 0f)
		{
			if (flip)
			{
				angle = 180f;
			}
		}
		else if (!flip)
		{
			angle = 180f;
		}
		if (angle > 0f)
		{
			transform = transform * MatrixFactory.RotateAroundAxis(0f, angle, 0f, bounds.Center());
		}
	}

	public void AlignPitch(RenderContext target, bool alongX, ref Matrix4 transform)
	{
		BoundingBox bounds = target.GetPrimaryBox().Clone();
		bounds.TransformCorners(transform);
		// A 90 degree turn about the third axis is added when the chosen axis, X for alongX,
		// already holds the longer horizontal side.
		if ((alongX && bounds.Size().X > bounds.Size().Y) || (!alongX && bounds.Size().Y > bounds.Size().X))
		{
			transform = transform * MatrixFactory.RotateAroundAxis(0f, 0f, 90f, bounds.Center());
		}
	}

	private void ApplyTilt(RenderContext target, float tilt, float turn, Vector3 center, ref Matrix4 transform)
	{
		BoundingBox bounds = target.GetPrimaryBox().Clone();
		bounds.TransformCorners(transform);
		Vector3 boxCenter = bounds.Center();
		char axis = 'y';
		// The rotation axes follow the longer horizontal side. Each sign flips according to which
		// side of the box center the mesh center falls. Zero tilt or turn adds nothing.
		if (bounds.Size().X > bounds.Size().Y)
		{
			axis = 'x';
		}
		if (axis == 'x')
		{
			if (turn != 0f)
			{
				if (center.Y - boxCenter.Y < 0f)
				{
					transform = transform * MatrixFactory.RotateAroundAxis(-turn, 0f, 0f, bounds.Center());
				}
				else
				{
					transform = transform * MatrixFactory.RotateAroundAxis(turn, 0f, 0f, bounds.Center());
				}
			}
			if (tilt != 0f)
			{
				if (center.X - boxCenter.X > 0f)
				{
					transform = transform * MatrixFactory.RotateAroundAxis(0f, tilt, 0f, bounds.Center());
					return;
				}
				transform = transform * MatrixFactory.RotateAroundAxis(0f, -tilt, 0f, bounds.Center());
				return;
			}
		}
		else
		{
			if (turn != 0f)
			{
				if (center.X - boxCenter.X < 0f)
				{
					transform = transform * MatrixFactory.RotateAroundAxis(0f, turn, 0f, bounds.Center());
				}
				else
				{
					transform = transform * MatrixFactory.RotateAroundAxis(0f, -turn, 0f, bounds.Center());
				}
			}
			if (tilt != 0f)
			{
				if (center.Y - boxCenter.Y > 0f)
				{
					transform = transform * MatrixFactory.RotateAroundAxis(-tilt, 0f, 0f, bounds.Center());
					return;
				}
				transform = transform * MatrixFactory.RotateAroundAxis(tilt, 0f, 0f, bounds.Center());
			}
		}
	}

	private void ApplyHeight(RenderContext target, float height, ref Matrix4 transform)
	{
		BoundingBox bounds = target.GetPrimaryBox().Clone();
		bounds.TransformCorners(transform);
		// Lifts the lowest point to the requested height. Height 5 with a minimum of -2 translates
		// by +7, and an exact match adds no translation.
		float lift = height - bounds.GetMin().Height;
		if (lift == 0f)
		{
			return;
		}
		transform = transform * MatrixFactory.FromTranslation(0f, 0f, lift);
	}

	private bool IsHollowShape()
	{
		return columnShapeOption.GetValue() == EyewearColumnShape.CylinderHollow
			|| columnShapeOption.GetValue() == EyewearColumnShape.ConvexHollow;
	}

	private void DrawColumnPreview()
	{
		// Width is fixed at 140. Height follows the panel less 40, is 400 when HasWindows is set,
		// and heights outside 1 to 1999 skip drawing.
		int width = 140;
		int height = columnPreviewSettings.Priority() - 40;
		if (AppHost.HasWindows)
		{
			height = 400;
		}
		if (height <= 0 || height >= 2000)
		{
			return;
		}
		SKBitmap bitmap = new SKBitmap(width, height, false);
		float w = bitmap.Width;
		float h = bitmap.Height;
		// At w = 140 the unit is 20. The column is a trapezoid from 40–100 at its top to 20–120 at
		// its bottom, hinting at the scale factor.
		float unit = w / 7f;
		float columnLeft = 2f * unit;
		float tipLeft = 3f * unit;
		float tipRight = 4f * unit;
		float columnRight = 5f * unit;
		float baseRight = 6f * unit;
		float tipTop = h / 12f;
		float plateBottom = h / 6f;
		float columnTop = h / 4f;
		float columnBottom = h - h / 12f;
		float markerOffset = w / 8f;
		float labelOffset = h / 24f;
		SKPoint plateTopLeft = new SKPoint(0f, 0f);
		SKPoint plateTopRight = new SKPoint(w, 0f);
		SKPoint plateBottomRight = new SKPoint(w, plateBottom);
		SKPoint plateBottomLeft = new SKPoint(0f, plateBottom);
		SKPoint tipTopLeft = new SKPoint(tipLeft, tipTop);
		SKPoint tipTopRight = new SKPoint(tipRight, tipTop);
		SKPoint tipBottomRight = new SKPoint(tipRight, columnTop);
		SKPoint tipBottomLeft = new SKPoint(tipLeft, columnTop);
		SKPoint columnTopLeft = new SKPoint(columnLeft, columnTop);
		SKPoint columnTopRight = new SKPoint(columnRight, columnTop);
		SKPoint columnBottomRight = new SKPoint(baseRight, columnBottom);
		SKPoint columnBottomLeft = new SKPoint(unit, columnBottom);
		using (SKCanvas canvas = new SKCanvas(bitmap))
		{
			canvas.Clear(SKColors.White);
			SKPoint[] plate = new SKPoint[] { plateTopLeft, plateTopRight, plateBottomRight, plateBottomLeft };
			BitmapHelpers.DrawPolygon(canvas, plate, AppSettings.GetAppSettings().ObjectDefaultColor, true, true);
			if (columnStartOption.GetValue() == EyewearColumnStart.FromTip)
			{
				SKPoint[] tip = new SKPoint[] { tipTopLeft, tipTopRight, tipBottomRight, tipBottomLeft };
				BitmapHelpers.DrawPolygon(canvas, tip, AppSettings.GetAppSettings().NodeLineColor, true, true);
			}
			SKPoint[] column = new SKPoint[] { columnTopLeft, columnTopRight, columnBottomRight, columnBottomLeft };
			BitmapHelpers.DrawPolygon(canvas, column, AppSettings.GetAppSettings().NodeLineColor, true, true);
			// Hollow shapes punch a white inner outline inset by w/24 and add a thickness
			// dimension across the left wall.
			if (IsHollowShape())
			{
				float inset = w / 24f;
				SKPoint[] hollow = new SKPoint[]
				{
					new SKPoint(columnLeft + inset, columnTop + inset),
					new SKPoint(columnRight - inset, columnTop + inset),
					new SKPoint(baseRight - inset, columnBottom + inset),
					new SKPoint(unit + inset, columnBottom + inset)
				};
				BitmapHelpers.DrawPolygon(canvas, hollow, SKColors.White, true, true);
				float thicknessStart = (unit + columnLeft) / 2f - 2f * inset;
				float thicknessEnd = thicknessStart + inset + 4f * inset;
				float thicknessY = (columnTop + columnBottom) / 2f;
				BitmapHelpers.DrawLabeledConnector(GetDimensionColor(columnThicknessInput.IsReady()), canvas, new SKPoint(thicknessStart, thicknessY), new SKPoint(thicknessEnd, thicknessY), null);
			}
			if (columnStartOption.GetValue() == EyewearColumnStart.FromTip)
			{
				BitmapHelpers.DrawLabeledConnector(GetDimensionColor(tipBottomOffsetInput.IsReady()), canvas, new SKPoint(tipLeft - markerOffset, tipTop), new SKPoint(tipLeft - markerOffset, plateBottom), null);
				BitmapHelpers.DrawLabeledConnector(GetDimensionColor(tipWidthInput.IsReady()), canvas, new SKPoint(tipLeft, tipTop + labelOffset), new SKPoint(tipRight, tipTop + labelOffset), null);
				BitmapHelpers.DrawLabeledConnector(GetDimensionColor(tipTopOffsetInput.IsReady()), canvas, new SKPoint(tipRight + markerOffset, tipTop), new SKPoint(tipRight + markerOffset, columnTop), null);
			}
			else
			{
				BitmapHelpers.DrawLabeledConnector(GetDimensionColor(columnSizeInput.IsReady()), canvas, columnTopLeft, columnTopRight, null);
			}
			BitmapHelpers.DrawLabeledConnector(GetDimensionColor(columnScaleInput.IsReady()), canvas, new SKPoint(unit, columnBottom - labelOffset), new SKPoint(baseRight, columnBottom - labelOffset), null);
		}
		columnPreviewImage.Image(bitmap);
		columnPreviewImage.Order(bitmap.Width);
		columnPreviewImage.Priority(bitmap.Height);
	}

	private void OnColumnEditClicked(object sender, EventArgs e)
	{
		if (this.model == null)
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.mij());
			return;
		}
		if (AppSettings.IsSameTool(editTool))
		{
			AppSettings.ResetTool();
			return;
		}
		// Entering edit mode zeroes every curve offset, so the curve starts from the computed
		// control points.
		this.endShift = Vector2.Zero2;
		this.startOffset = Vector3.Zero2;
		this.secondOffset = Vector3.Zero2;
		this.thirdOffset = Vector3.Zero2;
		this.endOffset = Vector3.Zero2;
		AppSettings.SetTool(editTool, false);
	}

	private void OnApplyColumnClicked(object sender, EventArgs e)
	{
		ApplyColumn();
	}

	private void ApplyColumn()
	{
		if (!applyColumnButton.IsActive())
		{
			return;
		}
		// columnMesh only gates the step. The part is built from columnTriangles, so the tip, the
		// column and any braces of the last refresh become one part.
		if (columnMesh != null)
		{
			columnMesh.SetSafeColor(AppSettings.GetAppSettings().NodeLineColor);
			SupportPart part = new SupportPart(model, (Mesh)new FaceMesh(AppSettings.GetAppSettings().NodeLineColor, columnTriangles), ResourceStrings.GetString(1582389414));
			ModelCommand command = new ModelCommand(model, part);
			AppSettings.UndoHistory.AddStep(command, false);
		}
		AppSettings.ResetTool();
	}

	private List<ItemModel> GetColumnStartPoints(EyewearColumnStart start, float size)
	{
		// FromTip uses only unlabeled picks, which keeps brace picks out.
		if (start == EyewearColumnStart.FromTip)
		{
			return ((IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).Where(m => m.GetLabel() == null).ToList();
		}
		// TopCenter is a square of side size around the box center at 90% of the top height,
		// facing down. Center (0,0), size 4 and top 50 give corners (±2, ±2, 45).
		Vector2 center = this.model.GetPrimaryBox().Center().Xy();
		float z = this.model.GetPrimaryBox().GetMax().Height * 0.9F;
		float half = size / 2.0F;
		List<ItemModel> list = new List<ItemModel>();
		list.Add(new ItemModel(this.model, new Vector3(center.X - half, center.Y - half, z), -Vector3.UnitZ, null, null, 0.5f));
		list.Add(new ItemModel(this.model, new Vector3(center.X - half, center.Y + half, z), -Vector3.UnitZ, null, null, 0.5f));
		list.Add(new ItemModel(this.model, new Vector3(center.X + half, center.Y + half, z), -Vector3.UnitZ, null, null, 0.5f));
		list.Add(new ItemModel(this.model, new Vector3(center.X + half, center.Y - half, z), -Vector3.UnitZ, null, null, 0.5f));
		List<SupportPart> parts = GetMarkerParts();
		// With exactly two marker parts, the square is moved beside the higher part.
		if (parts.Count != 2)
		{
			return list;
		}
		SupportPart upper = parts[0];
		if (parts[0].GetChildren()[0].GetBoundsCenter().Height < parts[1].GetChildren()[0].GetBoundsCenter().Height)
		{
			upper = parts[1];
		}
		Vector3[] vertices = upper.GetChildren().First().GetWorldVertices();
		BoundingBox bounds = upper.GetChildren().First().ComputeBoundingBox(null);
		AxiralleToor? plane = GeometryIntersection.FitPlane(vertices.ToList());
		if (!plane.HasValue)
		{
			return list;
		}
		Vector3 normal = plane.Value.GetNormal().Normalized();
		// The fitted normal is turned to point down or level, and the anchor sits 20 along it from
		// the top center of the part's bounds.
		if (normal.Height > 0f)
		{
			normal *= -1f;
		}
		Vector3 anchor = new Vector3(bounds.Center().Xy(), bounds.GetMax().Height) + 20f * normal;
		center = anchor.Xy();
		// Two corners sit at anchor ± across·half, and two more are pushed size along the normal's
		// XY. Normal (1,0,0) and size 4 give offsets (4,2), (0,2), (0,-2), (4,-2), all at the same
		// height z.
		Vector2 across = new Vector2(-normal.Y, normal.X);
		Vector2 corner1 = center + across * half + normal.Xy() * size;
		Vector2 corner2 = center + across * half;
		Vector2 corner3 = center - across * half;
		Vector2 corner4 = center - across * half + normal.Xy() * size;
		list = new List<ItemModel>();
		list.Add(new ItemModel(this.model, new Vector3(corner1, z), -Vector3.UnitZ, null, null, 0.5f));
		list.Add(new ItemModel(this.model, new Vector3(corner2, z), -Vector3.UnitZ, null, null, 0.5f));
		list.Add(new ItemModel(this.model, new Vector3(corner3, z), -Vector3.UnitZ, null, null, 0.5f));
		list.Add(new ItemModel(this.model, new Vector3(corner4, z), -Vector3.UnitZ, null, null, 0.5f));
		return list;
	}

	private List<OutlineNode> ToOutlineNodes(List<ItemModel> points)
	{
		// Fewer than three points cannot span a plane, and null makes RefreshPanel skip the
		// column.
		if (points.Count < 3)
		{
			return null;
		}
		if (this.model == null)
		{
			return null;
		}
		List<OutlineNode> list = new List<OutlineNode>();
		foreach (ItemModel point in points)
		{
			OutlineNode item = new OutlineNode
			{
				Position = point.PointPosition,
				Normal = point.PointNormal
			};
			list.Add(item);
		}
		return list;
	}

	private void BuildColumnCurve(List<OutlineNode> nodes)
	{
		Vector3 center = Vector3.Zero2;
		Vector3 normalSum = Vector3.Zero2;
		foreach (OutlineNode node in nodes)
		{
			center = center + node.Position;
			normalSum = normalSum + node.Normal;
		}
		center /= (float)nodes.Count;
		Vector3 averageNormal = normalSum / (float)nodes.Count;
		Vector3 normal = averageNormal.Normalized();
		// The first control point sits at the averaged center, lifted by the tip top offset less
		// 0.01. The second is rise above it along the mean normal, and the last two stand over a
		// foot point on the ground. A center at height 30 gives rise 10, so p2 is at height 10 and
		// p3 at 0.
		float rise = center.Height / 3f;
		Ray ray = new Ray(center, normal);
		AxiralleToor ground = new AxiralleToor(Vector3.UnitZ, Vector3.Zero2);
		float distance = ground.IntersectRayLine(ray);
		Vector3 landing = ray.StepFrom(distance / 5f);
		Vector3 foot = new Vector3(landing.Xy(), 0f);
		// Above height 50 the foot moves under the model's box center rather than the ray's
		// landing point.
		if (center.Height > 50f)
		{
			Vector3 modelCenter = model.GetPrimaryBox().Center();
			foot = new Vector3(modelCenter.Xy(), 0f);
		}
		Vector3 p0 = startOffset + center + (tipTopOffsetInput.Ratio() - 0.01f) * normal;
		Vector3 p1 = secondOffset + p0 + normal * rise;
		Vector3 p2 = thirdOffset + new Vector3(foot.Xy(), rise);
		Vector3 p3 = endOffset + new Vector3(foot.Xy() + endShift, 0f);
		List<SupportPart> parts = GetMarkerParts();
		float reach = 10f;
		if (parts.Count == 2)
		{
			Vector3 upperCenter = Vector3.Zero2;
			Vector3 lowerCenter = Vector3.Zero2;
			Vector3 upperNormal = Vector3.Zero2;
			Vector3 lowerNormal = Vector3.Zero2;
			// The two parts' centers are sorted by height into upper and lower, with their plane
			// normals turned to point downward.
			foreach (SupportPart part in parts)
			{
				Vector3 partCenter = part.GetChildren().First().GetTransformedCenter();
				AxiralleToor? partPlane = GeometryIntersection.FitPlane(part.GetChildren().First().GetWorldVertices().ToList());
				if (partPlane.HasValue)
				{
					if (upperCenter == Vector3.Zero2)
					{
						upperCenter = partCenter;
						upperNormal = partPlane.Value.GetNormal();
					}
					else if (upperCenter.Height < partCenter.Height)
					{
						lowerCenter = upperCenter;
						lowerNormal = upperNormal;
						upperCenter = partCenter;
						upperNormal = partPlane.Value.GetNormal();
					}
					else
					{
						lowerCenter = partCenter;
						lowerNormal = partPlane.Value.GetNormal();
					}
					if (upperNormal.Height > 0f)
					{
						upperNormal *= -1f;
					}
					if (lowerNormal.Height > 0f)
					{
						lowerNormal *= -1f;
					}
				}
			}
			// The redirect applies only when the column starts above the upper part. The curve
			// then passes 10 beyond the upper part and 15 beyond the lower one, and ends straight
			// below the lower one.
			if (upperCenter != Vector3.Zero2 && lowerCenter != Vector3.Zero2 && center.Height > upperCenter.Height)
			{
				p1 = secondOffset + upperCenter + upperNormal * reach;
				p2 = thirdOffset + lowerCenter + lowerNormal * reach * 1.5F;
				p3 = endOffset + new Vector3(p2.Xy() + endShift, 0f);
			}
		}
		this.columnCurve = new BezierCurve(p0, p1, p2, p3);
		AppHost.ajpy().pdd.aaft(p0, p1, SKColors.Red, 3f);
		AppHost.ajpy().pdd.aaft(p1, p2, SKColors.Red, 3f);
		AppHost.ajpy().pdd.aaft(p2, p3, SKColors.Red, 3f);
		// With no markers, four are created at the control points, labeled with the same resource
		// texts that UpdateCurveOffsets checks. Later passes only move the existing markers.
		if (AppHost.ajpy().pdd.aabr.Count == 0)
		{
			AppHost.ajpy().pdd.aaga(this.model, p0, ResourceStrings.GetString(1582389072));
			AppHost.ajpy().pdd.aaga(this.model, p1, ResourceStrings.GetString(1582389067));
			AppHost.ajpy().pdd.aaga(this.model, p2, ResourceStrings.GetString(1582389058));
			AppHost.ajpy().pdd.aaga(this.model, p3, ResourceStrings.GetString(1582389109));
			return;
		}
		MarkerItem marker = ((IEnumerable<MarkerItem>)AppHost.ajpy().pdd.aabr).FirstOrDefault(m => m.GetText() == ResourceStrings.GetString(1582389072));
		if (marker != null)
		{
			marker.MarkerPosition = p0;
		}
		marker = ((IEnumerable<MarkerItem>)AppHost.ajpy().pdd.aabr).FirstOrDefault(m => m.GetText() == ResourceStrings.GetString(1582389067));
		if (marker != null)
		{
			marker.MarkerPosition = p1;
		}
		marker = ((IEnumerable<MarkerItem>)AppHost.ajpy().pdd.aabr).FirstOrDefault(m => m.GetText() == ResourceStrings.GetString(1582389058));
		if (marker != null)
		{
			marker.MarkerPosition = p2;
		}
		marker = ((IEnumerable<MarkerItem>)AppHost.ajpy().pdd.aabr).FirstOrDefault(m => m.GetText() == ResourceStrings.GetString(1582389109));
		if (marker != null)
		{
			marker.MarkerPosition = p3;
		}
	}

	private void DrawCurvePreview(List<OutlineNode> nodes)
	{
		List<Vector3> curvePoints = new List<Vector3>();
		List<Vector3> tangents = new List<Vector3>();
		// Sampled at least 10 times, about one sample per 5 units of arc length. A length of 100
		// gives 20 steps and 21 points.
		int steps = (int)Math.Max(this.columnCurve.ArcLength(10) / 5f, 10f);
		float stepSize = 1f / (float)steps;
		float t = 0f;
		for (int i = 0; i <= steps; i++)
		{
			t = (float)i * stepSize;
			if (t > 1f)
			{
				t = 1f;
			}
			curvePoints.Add(this.columnCurve.PointAt(t));
			tangents.Add(this.columnCurve.TangentAt(t));
		}
		for (int j = 0; j < curvePoints.Count - 1; j++)
		{
			AppHost.ajpy().pdd.aaft(curvePoints[j], curvePoints[j + 1], SKColors.LightGray, 3f);
		}
		for (int k = 1; k < curvePoints.Count; k++)
		{
			List<Vector3> ring = new List<Vector3>();
			// Each preview ring is the start outline rotated from the first tangent to the tangent
			// at that sample, about the first curve point, then moved along the curve.
			Matrix4 rotation = MatrixFactory.AlignVectorsRotation(tangents[0], tangents[k], curvePoints[0]);
			foreach (OutlineNode node in nodes)
			{
				Vector3 point = node.Position;
				if (this.columnStartOption.GetValue() != EyewearColumnStart.FromTip)
				{
					point += this.startOffset;
				}
				point = Vector3.Rotate(point, rotation) + (curvePoints[k] - curvePoints[0]);
				ring.Add(point);
			}
			for (int l = 0; l < ring.Count - 1; l++)
			{
				AppHost.ajpy().pdd.aaft(ring[l], ring[l + 1], SKColors.LightBlue, 3f);
			}
		}
	}

	private List<List<Vector3>> BuildColumnRings(List<OutlineNode> nodes, float width, EyewearColumnShape shape, Vector3 shift)
	{
		AxiralleToor? fitted = GeometryIntersection.FitPlane(nodes.Select(n => n.Position).ToList());
		if (!fitted.HasValue)
		{
			return null;
		}
		AxiralleToor plane = fitted.Value;
		Vector3 center = Vector3.Zero2;
		Vector3 normal = Vector3.Zero2;
		foreach (OutlineNode node in nodes)
		{
			center = center + 1f / (float)nodes.Count * node.Position;
			normal = normal + 1f / (float)nodes.Count * node.Normal;
		}
		// The fitted plane's normal is flipped when it points more than 90 degrees from the mean
		// node normal, so the counter-clockwise test below uses a consistent facing.
		if (MathUtil.AngleBetween(normal, plane.GetNormal()) > 90f)
		{
			plane.SetNormal(-1f * plane.GetNormal());
		}
		Tuple<Vector3, Vector3> axes = plane.GetPlaneAxes();
		foreach (OutlineNode node in nodes)
		{
			node.ProjectedPosition = plane.ProjectToPlane(node.Position);
			Vector2 projected = default(Vector2);
			projected.X = Vector3.Dot(node.ProjectedPosition - center, axes.Item1);
			projected.Y = Vector3.Dot(node.ProjectedPosition - center, axes.Item2);
			node.PlanePoint = projected;
			node.Angle = Math.Atan2((double)projected.Y, (double)projected.X);
		}
		List<List<Vector2>> outlines = new List<List<Vector2>>();
		// Ring 0 is always the outer outline; hollow shapes add an inner ring 1 offset by minus
		// half the width. A width of 2 puts the walls 1 outside and 1 inside the hull or circle.
		if (shape == EyewearColumnShape.TipShape)
		{
			List<Vector2> tip = GeometryUtil.OffsetPath(nodes.Select(n => n.PlanePoint).ToList(), width / 2f, true);
			outlines.Add(tip);
		}
		else if (shape == EyewearColumnShape.Convex || shape == EyewearColumnShape.ConvexHollow)
		{
			List<Vector2> hull = PointSetUtil.ConvexHull(nodes.Select(n => n.PlanePoint).ToList());
			List<Vector2> outer = GeometryUtil.ComputeMiterOffsets(hull, width / 2f);
			outlines.Add(outer);
			if (shape == EyewearColumnShape.ConvexHollow)
			{
				List<Vector2> inner = GeometryUtil.ComputeMiterOffsets(hull, -width / 2f);
				// The inner ring is reversed if it tests true on IsCounterClockwise, so the inner ring is not
				// wound the same way as the outer ring, which is kept true on IsCounterClockwise below.
				if (GeometryUtil.IsCounterClockwise(inner))
				{
					inner.Reverse();
				}
				outlines.Add(inner);
			}
		}
		else if (shape == EyewearColumnShape.Cylinder || shape == EyewearColumnShape.CylinderHollow)
		{
			// The circle has 10 segments and the radius of the farthest projected node from the
			// centroid.
			Vector2 circleCenter = GeometryUtil.Centroid(nodes.Select(n => n.PlanePoint).ToList());
			float radius = float.MinValue;
			foreach (Vector2 point in nodes.Select(n => n.PlanePoint))
			{
				Vector2 offset = point - circleCenter;
				if (offset.Length() > radius)
				{
					radius = offset.Length();
				}
			}
			List<Vector2> circle = GeometryUtil.MakeCircle(circleCenter, radius, 10, true);
			List<Vector2> outer = GeometryUtil.ComputeMiterOffsets(circle, width / 2f);
			outlines.Add(outer);
			if (shape == EyewearColumnShape.CylinderHollow)
			{
				List<Vector2> inner = GeometryUtil.ComputeMiterOffsets(circle, -width / 2f);
				if (GeometryUtil.IsCounterClockwise(inner))
				{
					inner.Reverse();
				}
				outlines.Add(inner);
			}
		}
		// The outer ring is made counter-clockwise.
		if (!GeometryUtil.IsCounterClockwise(outlines[0]))
		{
			outlines[0].Reverse();
		}
		List<List<Vector3>> rings = new List<List<Vector3>>();
		foreach (List<Vector2> outline in outlines)
		{
			List<Vector3> ring = new List<Vector3>();
			foreach (Vector2 point in outline)
			{
				Vector3 position = center + axes.Item1 * point.X + axes.Item2 * point.Y + shift;
				// Outside FromTip the dragged start offset is added, so the rings follow the moved
				// first marker.
				if (this.columnStartOption.GetValue() != EyewearColumnStart.FromTip)
				{
					position += this.startOffset;
				}
				ring.Add(position);
			}
			rings.Add(ring);
		}
		return rings;
	}

	private FaceMesh BuildTipMesh(List<Vector3> ring, List<OutlineNode> nodes)
	{
		Vector3 normal = nodes[0].Normal;
		float bottomOffset = this.tipBottomOffsetInput.Ratio();
		float topOffset = this.tipTopOffsetInput.Ratio();
		List<Vector3> lower = new List<Vector3>();
		List<Vector3> upper = new List<Vector3>();
		foreach (Vector3 point in ring)
		{
			// The ring is extruded along the first node's normal: down by the bottom offset and up
			// by the top offset. With 1 each the tip is 2 thick.
			lower.Add(point - bottomOffset * normal);
			upper.Add(point + topOffset * normal);
		}
		// One stitched side band plus two capped ends facing outward.
		List<Triangle> triangles = ContourBuilder.StitchRings(lower, upper, true);
		triangles.AddRange(ContourBuilder.BuildStripFaces(new List<List<Vector3>>
		{
			lower
		}, -normal));
		triangles.AddRange(ContourBuilder.BuildStripFaces(new List<List<Vector3>>
		{
			upper
		}, normal));
		FaceMesh result = new FaceMesh(AppSettings.GetAppSettings().NodeLineColor, triangles);
		this.columnTriangles.AddRange(triangles);
		return result;
	}

	private FaceMesh BuildColumnMesh(List<List<Vector3>> rings, BezierCurve curve, EyewearColumnShape shape, float thickness, float scale, bool bridge, float bridgeWidth, bool closeEnds)
	{
		// End caps are closed only for hollow shapes with the toggle on.
		bool hollowEnds = (shape == EyewearColumnShape.CylinderHollow || shape == EyewearColumnShape.ConvexHollow) & closeEnds;
		// Sampled at least 10 times, about one step per 10 units of arc length.
		int steps = (int)Math.Max(curve.ArcLength(10) / 10f, 10f);
		List<Triangle> triangles = new List<Triangle>();
		float stepSize = 1f / (float)steps;
		float t = 0f;
		Vector3 startTangent = curve.TangentAt(0f);
		Vector3 tangent = Vector3.Zero2;
		List<List<Vector3>> endRings = new List<List<Vector3>>();
		int ringIndex = 0;
		int bridgeEdge = -1;
		int innerBridgeEdge = -1;
		Vector3 outerEdgeA = Vector3.Zero2;
		Vector3 outerEdgeB = Vector3.Zero2;
		Vector3 innerEdgeA = Vector3.Zero2;
		Vector3 innerEdgeB = Vector3.Zero2;
		float longestEdge = float.MinValue;
		// Only hollow shapes give two rings. The bridge sits on the outer ring's longest edge and
		// on the inner vertex nearest that edge's far end.
		if (rings.Count == 2 & bridge)
		{
			for (int i = 0; i < rings[0].Count; i++)
			{
				int next = (i + 1) % rings[0].Count;
				float length = (rings[0][i] - rings[0][next]).Length();
				if (length > longestEdge)
				{
					longestEdge = length;
					bridgeEdge = i;
				}
			}
			float nearest = float.MaxValue;
			int edgeEnd = (bridgeEdge + 1) % rings[0].Count;
			for (int j = 0; j < rings[1].Count; j++)
			{
				float distance = (rings[0][edgeEnd] - rings[1][j]).Length();
				if (distance < nearest)
				{
					nearest = distance;
					innerBridgeEdge = j;
				}
			}
		}
		foreach (List<Vector3> ring in rings)
		{
			Vector3 ringCenter = Vector3.Zero2;
			foreach (Vector3 point in ring)
			{
				ringCenter += point;
			}
			ringCenter /= (float)ring.Count;
			List<Vector3> nextRing = new List<Vector3>();
			// A copy of the ring, so shifting it below leaves rings[1] as it was for the caps.
			List<Vector3> previousRing = ring.ToList();
			for (int step = 1; step <= steps; step++)
			{
				t = (float)step * stepSize;
				if (t > 1f)
				{
					t = 1f;
				}
				// The ring size grows linearly along the curve. Scale 2 at t = 0.5 gives 1.5.
				float factor = 1f + (scale - 1f) * t;
				Vector3 curvePoint = this.columnCurve.PointAt(t);
				tangent = this.columnCurve.TangentAt(t);
				Matrix4 rotation = MatrixFactory.AlignVectorsRotation(startTangent, tangent, ringCenter);
				nextRing = new List<Vector3>();
				foreach (Vector3 point in ring)
				{
					// Each point is rotated from the start tangent to the current one about the
					// ring center, moved onto the curve and scaled about the curve point.
					Vector3 moved = Vector3.Rotate(point, rotation) + (curvePoint - ringCenter);
					if (factor != 0f)
					{
						moved = curvePoint + (moved - curvePoint) * factor;
					}
					if (step == steps)
					{
						// The last ring is flattened to height 0, so the column ends on the
						// platform plane that GetBasePlateOutline reads.
						moved.Height = 0f;
					}
					nextRing.Add(moved);
				}
				// For a closed hollow end, the inner ring's first band starts from the ring pushed
				// thickness along the start tangent, matching the inner cap built below.
				if (hollowEnds && ringIndex == 1 && step == 1)
				{
					for (int k = 0; k < previousRing.Count; k++)
					{
						previousRing[k] = previousRing[k] + thickness * startTangent;
					}
				}
				List<Triangle> band = ContourBuilder.StitchRings(previousRing, nextRing, true);
				if (bridgeEdge > -1 && steps == step)
				{
					int edge = bridgeEdge;
					if (ringIndex == 1)
					{
						edge = innerBridgeEdge;
					}
					// The two triangles at positions edge·2 and edge·2+1 of the last band are
					// removed; the second RemoveAt takes the one that moved into the same index.
					// The first removed triangle's C and A2 vertices are kept as the edge corners.
					Triangle removed = band[edge * 2];
					band.RemoveAt(edge * 2);
					band.RemoveAt(edge * 2);
					if (ringIndex == 0)
					{
						outerEdgeA = removed.GetVertexC();
						outerEdgeB = removed.GetVertexA2();
					}
					else
					{
						innerEdgeA = removed.GetVertexC();
						innerEdgeB = removed.GetVertexA2();
					}
				}
				triangles.AddRange(band);
				previousRing = nextRing;
			}
			endRings.Add(previousRing);
			ringIndex++;
		}
		if (hollowEnds)
		{
			List<List<Vector3>> outerCap = new List<List<Vector3>>
			{
				rings[0]
			};
			List<Vector3> shifted = new List<Vector3>();
			foreach (Vector3 point in rings[1])
			{
				shifted.Add(point + thickness * startTangent);
			}
			List<List<Vector3>> innerCap = new List<List<Vector3>>
			{
				shifted
			};
			triangles.AddRange(ContourBuilder.BuildStripFaces(outerCap, -startTangent));
			triangles.AddRange(ContourBuilder.BuildStripFaces(innerCap, startTangent));
		}
		else
		{
			// Without closed ends both start rings are passed together to BuildStripFaces.
			triangles.AddRange(ContourBuilder.BuildStripFaces(rings, -startTangent));
		}
		if (bridgeEdge > -1)
		{
			List<Vector3> outerEnd = endRings[0];
			List<Vector3> rotatedOuter = new List<Vector3>();
			// Each end ring is rotated to start just after its bridge edge. With 10 points and
			// edge 3 the order starts at index 4, so the edge's two ends land first and last and
			// the gap between them is left open.
			for (int m = 0; m < outerEnd.Count; m++)
			{
				int index = (m + bridgeEdge + 1) % outerEnd.Count;
				rotatedOuter.Add(outerEnd[index]);
			}
			outerEnd = rotatedOuter;
			List<Vector3> innerEnd = endRings[1];
			List<Vector3> rotatedInner = new List<Vector3>();
			for (int n = 0; n < innerEnd.Count; n++)
			{
				int index = (n + innerBridgeEdge + 1) % innerEnd.Count;
				rotatedInner.Add(innerEnd[index]);
			}
			innerEnd = rotatedInner;
			List<Vector3> outline = new List<Vector3>();
			outline.AddRange(outerEnd);
			outline.AddRange(innerEnd);
			// The outer and inner end rings are joined into one outline and capped facing the
			// final tangent, and the arch closes the gap.
			triangles.AddRange(ContourBuilder.BuildStripFaces(new List<List<Vector3>>
			{
				outline
			}, tangent));
			Vector3 outerFirst = outerEnd[0];
			Vector3 outerLast = outerEnd[outerEnd.Count - 1];
			Vector3 innerFirst = innerEnd[0];
			Vector3 innerLast = innerEnd[innerEnd.Count - 1];
			this.AddBridge(triangles, outerLast, outerFirst, outerEdgeA, outerEdgeB, innerFirst, innerLast, innerEdgeB, innerEdgeA, bridgeWidth);
		}
		else
		{
			triangles.AddRange(ContourBuilder.BuildStripFaces(endRings, tangent));
		}
		this.columnBelowPlate = false;
		// Any vertex below -0.01 marks the column as below the plate.
		foreach (Triangle triangle in triangles)
		{
			if (triangle.GetVertexB2().Height < -0.01f || triangle.GetVertexC().Height < -0.01f || triangle.GetVertexA2().Height < -0.01f)
			{
				this.columnBelowPlate = true;
			}
		}
		FaceMesh result = new FaceMesh(AppSettings.GetAppSettings().NodeLineColor, triangles);
		this.columnTriangles.AddRange(triangles);
		return result;
	}

	private void AddBridge(List<Triangle> triangles, Vector3 outerA, Vector3 outerB, Vector3 outerC, Vector3 outerD, Vector3 innerA, Vector3 innerB, Vector3 innerC, Vector3 innerD, float maxWidth)
	{
		float margin = 0.1f;
		Vector3 span = innerA - innerB;
		float available = span.Length() - 2f * margin;
		float clearance = outerC.Height - margin;
		// margin 0.1, maxWidth 1, an inner span of 3 and an outer corner at height 4 give
		// available 2.8, clearance 3.9 and radius 0.5. archHeight is 3.9 / 0.5 = 7.8, so the apex
		// at radius·archHeight reaches the clearance whenever that is at most 10.
		float radius = Math.Min(maxWidth, Math.Min(available, clearance)) / 2f;
		float archHeight = Math.Min(clearance, 10f) / radius;
		Vector3 outerMid = (outerA + outerB) / 2f;
		Vector3 innerMid = (innerA + innerB) / 2f;
		Vector3 outerDir = (outerB - outerA).Normalized();
		Vector3 innerDir = (innerB - innerA).Normalized();
		Vector3 outerLeft = outerMid - outerDir * radius;
		Vector3 outerRight = outerMid + outerDir * radius;
		Vector3 innerLeft = innerMid - innerDir * radius;
		Vector3 innerRight = innerMid + innerDir * radius;
		// Seven points on a half-circle from x = -1 to 1, stretched vertically by archHeight.
		List<Vector2> arch = new List<Vector2>();
		arch.Add(new Vector2(-1f, 0f));
		arch.Add(new Vector2(-0.8666f, 0.5f * archHeight));
		arch.Add(new Vector2(-0.5f, 0.8666f * archHeight));
		arch.Add(new Vector2(0f, archHeight));
		arch.Add(new Vector2(0.5f, 0.8666f * archHeight));
		arch.Add(new Vector2(0.8666f, 0.5f * archHeight));
		arch.Add(new Vector2(1f, 0f));
		Vector3 outerApex = outerD;
		Vector3 innerApex = innerD;
		for (int i = 0; i < arch.Count - 1; i++)
		{
			int next = i + 1;
			Vector3 outerPoint = outerMid + radius * outerDir * arch[i].X + radius * Vector3.UnitZ * arch[i].Y;
			Vector3 innerPoint = innerMid + radius * innerDir * arch[i].X + radius * Vector3.UnitZ * arch[i].Y;
			Vector3 outerNext = outerMid + radius * outerDir * arch[next].X + radius * Vector3.UnitZ * arch[next].Y;
			Vector3 innerNext = innerMid + radius * innerDir * arch[next].X + radius * Vector3.UnitZ * arch[next].Y;
			// Fans go to the D corners until the apex point at x = 0, then switch to the C
			// corners, with one triangle bridging C and D.
			if (arch[i].X == 0f)
			{
				outerApex = outerC;
				innerApex = innerC;
				triangles.Add(new Triangle(outerPoint, outerC, outerD));
				triangles.Add(new Triangle(innerPoint, innerD, innerC));
			}
			triangles.Add(new Triangle(outerPoint, outerNext, outerApex));
			triangles.Add(new Triangle(innerPoint, innerApex, innerNext));
			triangles.Add(new Triangle(outerPoint, innerPoint, innerNext));
			triangles.Add(new Triangle(innerNext, outerNext, outerPoint));
		}
		// The remaining triangles join the outer and inner arch feet to the edge ends and to the
		// two walls.
		triangles.Add(new Triangle(outerA, outerLeft, outerD));
		triangles.Add(new Triangle(innerA, innerD, innerLeft));
		triangles.Add(new Triangle(outerRight, outerB, outerC));
		triangles.Add(new Triangle(innerRight, innerC, innerB));
		triangles.Add(new Triangle(outerA, innerA, innerLeft));
		triangles.Add(new Triangle(outerA, innerLeft, outerLeft));
		triangles.Add(new Triangle(outerRight, innerRight, innerB));
		triangles.Add(new Triangle(outerRight, innerB, outerB));
	}

	private List<ItemModel> FindBracePoints()
	{
		List<ItemModel> list = new List<ItemModel>();
		foreach (SupportPart part in GetMarkerParts())
		{
			Mesh mesh = part.GetChildren().First();
			BoundingBox bounds = mesh.ComputeBoundingBox(null);
			Vector3 center = bounds.Center();
			// Two probes per part, 5 inside its top and 5 inside its bottom, above the box center.
			Vector3 upper = new Vector3(center.Xy(), bounds.GetMax().Height - 5f);
			center = bounds.Center();
			Vector3 lower = new Vector3(center.Xy(), bounds.GetMin().Height + 5f);
			List<Vector3> probes = new List<Vector3>();
			probes.Add(upper);
			probes.Add(lower);
			foreach (Vector3 probe in probes)
			{
				// The ray starts 100 along X from the probe and points back along -X. Parts wider
				// in X are probed along Y instead. Each hit is labeled with the part id and faces
				// up.
				Ray ray = new Ray(probe + 100f * Vector3.UnitX, probe - (probe + 10f * Vector3.UnitX));
				if (bounds.Size().X > bounds.Size().Y)
				{
					ray = new Ray(probe + 100f * Vector3.UnitY, probe - (probe + 10f * Vector3.UnitY));
				}
				Vector3? hit = mesh.PickPoint(ray);
				if (hit.HasValue)
				{
					ItemModel item = new ItemModel(this.model, hit.Value, Vector3.UnitZ, ResourceStrings.GetString(1582389398) + part.Id.ToString(), null, 0.5f);
					list.Add(item);
				}
			}
		}
		return list;
	}

	private List<Vector4> DrawBraceLines(List<Vector3> anchors, BezierCurve curve, float angle)
	{
		// Points are ordered highest first, and each gets a guide line to the Vector3 from argb()
		// of its curve anchor.
		anchors = anchors.OrderByDescending(p => p.Height).ToList();
		List<Vector4> list = new List<Vector4>();
		for (int i = 0; i < anchors.Count; i++)
		{
			list.Add(this.FindCurveAnchor(curve, anchors[i], angle));
		}
		for (int j = 0; j < anchors.Count; j++)
		{
			AppHost.ajpy().pdd.aaft(anchors[j], list[j].argb(), SKColors.LightGray, 3f);
		}
		return list;
	}

	private Vector4 FindCurveAnchor(BezierCurve curve, Vector3 point, float angle)
	{
		// Scans t from 0 in steps of 0.01 for the first curve point below the brace point whose
		// rise angle exceeds the limit. An offset (3,0,4) has length 5 and horizontal 3, so
		// acos(0.6) ≈ 53° passes a 45 degree limit. With no match, Vector4.One is returned with W
		// = 1.
		for (float t = 0f; t < 1f; t += 0.01f)
		{
			Vector3 curvePoint = curve.PointAt(t);
			Vector3 offset = point - curvePoint;
			if (Math.Acos((double)(offset.Xy().Length() / offset.Length())) * MathUtil.Rad2Deg > angle && offset.Height > 0f)
			{
				return new Vector4(curvePoint, t);
			}
		}
		return Vector4.One;
	}

	private FaceMesh BuildBraceMesh(List<ItemModel> points, float angle, BezierCurve curve, float width, float depth, float offset)
	{
		List<Triangle> list = new List<Triangle>();
		foreach (IGrouping<string, ItemModel> grouping in points.GroupBy(p => p.GetLabel()))
		{
			// Only labels with exactly two points, one upper and one lower on the same part, make
			// a brace, so the inner loop runs once per group.
			if (grouping.Count() != 2)
			{
				continue;
			}
			List<Vector3> ends = grouping.OrderByDescending(p => p.PointPosition.Height).Select(p => p.PointPosition).ToList();
			float inset = offset;
			int segments = 10;
			for (int i = 0; i < ends.Count / 2; i++)
			{
				Vector3 upper = ends[i * 2];
				Vector3 lower = ends[i * 2 + 1];
				Vector4 upperAnchor = FindCurveAnchor(curve, upper, angle);
				Vector4 lowerAnchor = FindCurveAnchor(curve, lower, angle);
				float upperT = upperAnchor.W;
				float lowerT = lowerAnchor.W;
				Vector3 upperBase = upperAnchor.argb();
				Vector3 lowerBase = lowerAnchor.argb();
				// Both ends are pushed inset further away from their curve anchors.
				upper = upper + (upper - upperBase).Normalized() * inset;
				lower = lower + (lower - lowerBase).Normalized() * inset;
				// side is the normal of the triangle through the upper anchor and both ends. Width
				// sets the thickness at the part ends and depth the thickness at the curve.
				Vector3 side = Vector3.Cross(upperBase - lower, upper - lower).Normalized();
				Vector3 halfWidth = width * 0.5f * side;
				Vector3 halfDepth = depth * 0.5f * side;
				list.Add(new Triangle(upper + halfWidth, lower + halfWidth, upperBase + halfDepth));
				list.Add(new Triangle(upper - halfWidth, upperBase - halfDepth, lower - halfWidth));
				list.Add(new Triangle(upper - halfWidth, upper + halfWidth, upperBase + halfDepth));
				list.Add(new Triangle(upper - halfWidth, upperBase + halfDepth, upperBase - halfDepth));
				list.Add(new Triangle(upper + halfWidth, upper - halfWidth, lower + halfWidth));
				list.Add(new Triangle(upper - halfWidth, lower - halfWidth, lower + halfWidth));
				// The lower arm follows the curve in 10 segments between the two anchors. Anchors
				// at t 0.2 and 0.6 give 0.04 per segment.
				float tStep = (lowerT - upperT) / (float)segments;
				Vector3 previous = upperBase;
				for (int j = 1; j <= segments; j++)
				{
					Vector3 current = curve.PointAt(upperT + (float)j * tStep);
					list.Add(new Triangle(lower + halfWidth, current + halfDepth, previous + halfDepth));
					list.Add(new Triangle(lower - halfWidth, previous - halfDepth, current - halfDepth));
					list.Add(new Triangle(previous + halfDepth, current + halfDepth, current - halfDepth));
					list.Add(new Triangle(current - halfDepth, previous - halfDepth, previous + halfDepth));
					previous = current;
				}
				list.Add(new Triangle(lower + halfWidth, lower - halfWidth, previous + halfDepth));
				list.Add(new Triangle(previous + halfDepth, lower - halfWidth, previous - halfDepth));
			}
		}
		FaceMesh result = new FaceMesh(AppSettings.GetAppSettings().NodeLineColor, list);
		this.columnTriangles.AddRange(list);
		return result;
	}

	private List<Vector2> GetBasePlateOutline(float offset)
	{
		if (model == null)
		{
			return new List<Vector2>();
		}
		List<Vector2> footprint = new List<Vector2>();
		foreach (ChildItem child in model.GetChildren())
		{
			// Only applied column parts count, named with the same resource text ApplyColumn uses.
			if (!(child is SupportPart) || !child.ItemName.Contains(ResourceStrings.GetString(1582389414)))
			{
				continue;
			}
			Vector3[] vertices = child.GetChildren().First().GetWorldVertices();
			for (int i = 0; i < vertices.Length; i++)
			{
				Vector3 vertex = vertices[i];
				// Vertices below height 0.1 form the footprint, which are the flattened last rings
				// of the columns.
				if (vertex.Height < 0.1f)
				{
					footprint.Add(vertex.Xy());
				}
			}
		}
		// Under three footprint points there is no hull, and an empty list disables drawing and
		// creation.
		if (footprint.Count < 3)
		{
			return new List<Vector2>();
		}
		return GeometryUtil.ComputeMiterOffsets(PointSetUtil.ConvexHull(footprint), offset);
	}

	private void OnBasePlateClicked(object a, EventArgs d)
	{
		CreateBasePlate();
	}

	private void CreateBasePlate()
	{
		if (!this.basePlateButton.IsActive())
		{
			return;
		}
		if (this.model == null)
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.mij());
			return;
		}
		List<Vector2> list = this.GetBasePlateOutline(this.basePlateOutlineOffsetInput.Ratio());
		if (list.Count < 3)
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings.GetString(1582389581));
			return;
		}
		// AddHoles is always false here. The outline offset is not stored in the setting; it
		// shapes the outline passed in.
		FSupportBasePlateSetting fsupportBasePlateSetting = new FSupportBasePlateSetting();
		fsupportBasePlateSetting.AddDrainageHoles = this.drainageHolesToggle.IsChecked();
		fsupportBasePlateSetting.AddText = this.plateTextToggle.IsChecked();
		fsupportBasePlateSetting.AddHoles = false;
		fsupportBasePlateSetting.Hollow = this.hollowPlateToggle.IsChecked();
		fsupportBasePlateSetting.Height = this.basePlateHeightInput.Ratio();
		fsupportBasePlateSetting.Offset = this.basePlateOffsetInput.Ratio();
		SupportBasePlate plate = new SupportBasePlate(ResourceStrings2.kpt(), this.model, list, fsupportBasePlateSetting);
		ModelCommand command = new ModelCommand(this.model, plate);
		// The plate is added as an undoable ModelCommand, like every other part this panel
		// creates.
		AppSettings.UndoHistory.AddStep(command, false);
	}

	private void UnifyMesh()
	{
		if (!this.unifyMeshButton.IsActive())
		{
			return;
		}
		if (this.model == null)
		{
			return;
		}
		// Every child gets flag value 0 between DeselectAll(false) and pop, so the change is grouped, and
		// the previews are rebuilt afterwards.
		CommandRegistry.Deselect.DeselectAll(false);
		foreach (ChildItem child in this.model.GetChildren())
		{
			child.SetSelectionMask(0U);
		}
		CommandRegistry.JoinSupports.JoinSupportsToMesh();
		// The refresh afterwards updates button states and previews for the merged model.
		RefreshPanel();
	}

	public override void Dispose()
	{
		base.Dispose();
		// Repeats the calls made elsewhere: aagf(true) as when leaving placement, aagc as in
		// SetModel, and aagd as when start points drop below three.
		AppHost.ajpy().pdd.aagf(true);
		AppHost.ajpy().pdd.aagc();
		AppHost.ajpy().pdd.aagd();
		EventBus.Instance().Send<ChangedMessage>(new ChangedMessage());
	}
}
