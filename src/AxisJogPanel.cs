/*
 * Panels, progress reporting and small icon painters for a scene of display models. AxisJogPanel
 * turns button clicks and position edits into a fresh TransformSettings (toggles, origin and
 * current display models) for CommandRegistry.Transform.RunTransform. Its RefreshPanel writes
 * model centres back into the fields while IsFillingControls is set, so those writes are not sent
 * back as moves. ScanSettingsPage recomputes cell size and warnings when a setting or the models
 * change, and on save starts a background hollowing job whose completion is recorded on the undo
 * stack. ProgressReporter drops any percentage that does not rise, and AccessRightsHelper maps a
 * rights integer to lock and active states.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Threading;
using SkiaSharp;

#nullable disable

/// <summary>
/// Plain property bag describing one numeric setting: its current and default value, hard and alarm
/// limits, step, decimal places, display text, unit and visibility. No logic here keeps
/// currentvalue inside the limits.
/// </summary>
internal sealed class BottomLayerLiftHeight2
{
    public string DataType { get; set; }

    public double currentvalue { get; set; }

    public double defaultvalue { get; set; }

    public double maxvalue { get; set; }

    public double minvalue { get; set; }

    public double maxalarmvalue { get; set; }

    public double minalarmvalue { get; set; }

    public double stepvalue { get; set; }

    /// <summary>
    /// The @ prefix lets the C# keyword decimal be used as the property name.
    /// </summary>
    public int @decimal { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public string Unit { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}

/// <summary>
/// Panel that moves, rotates and places the displayed models. Every action builds a fresh
/// TransformSettings and passes it to CommandRegistry.Transform.RunTransform.
/// </summary>
internal sealed class AxisJogPanel : SettingsPanelBase
{
    /// <summary>
    /// All controls are created in BuildControls. RefreshPanel, OnLoaded and the handlers use them
    /// without null checks, so BuildControls must have run first.
    /// </summary>
    private INamedItem moveGroup;
    private INamedItem positionGroup;
    private INamedItem rotateGroup;
    private IDisplaySettings moveTable;
    private IDisplaySettings positionTable;
    private IDisplaySettings rotateTable;
    private IImageItem moveButton1;
    private IImageItem moveButton2;
    private IImageItem moveButton3;
    private IImageItem moveButton4;
    private IImageItem moveButton5;
    private IImageItem moveButton6;
    private IFloatItem moveStepX;
    private IFloatItem moveStepY;
    private IFloatItem moveStepZ;
    private IFloatItem positionX;
    private IFloatItem positionY;
    private IFloatItem positionZ;
    /// <summary>
    /// Its value becomes AbsoluteTranslationOrigin in every TransformSettings, including relative
    /// moves and rotations.
    /// </summary>
    private IEnumOption<FCore.pelleria.BoundingBoxSideLocation> positionOrigin;
    private IImageItem rotateButton1;
    private IImageItem rotateButton2;
    private IImageItem rotateButton3;
    private IImageItem rotateButton4;
    private IImageItem rotateButton5;
    private IImageItem rotateButton6;
    private IFloatItem rotateAngleX;
    private IFloatItem rotateAngleY;
    private IFloatItem rotateAngleZ;
    private IImageToggle rotateAroundCenterToggle;
    private IImageToggle alignToPixelGridToggle;

    /// <summary>
    /// RefreshPanel runs last, after settings are loaded and the ChangedEventArgs subscription
    /// keyed by this instance's id is in place, so the controls start filled from the current
    /// models.
    /// </summary>
    public AxisJogPanel(ISceneNode node) : base(node, CommandRegistry.Transform)
    {
        LoadSettings();
        ChecksStatusBinder.IsLocked(false);
        EventBus.Instance().Subscribe<ChangedEventArgs>(OnModelsChanged, GetInstanceId());
        RefreshPanel();
    }

    /// <summary>
    /// The controls the panel reads, with TransformSettings' ranges: a button pair per axis around
    /// its step (the heading names the axis and, for the first of the pair, the negative sign),
    /// the position and its origin, the rotation's pairs and toggles.
    /// </summary>
    protected override void BuildControls()
    {
        BuildFullLayout();
        // These strings are joined into button headings. The click handlers look up the same
        // resource ids again and test the heading with Contains, so ids here and there must stay
        // in step.
        string x = ResourceStrings.GetString(1582384996), y = ResourceStrings.GetString(1582384924), z = ResourceStrings.GetString(1582384916), minus = ResourceStrings.GetString(1582502986);
        moveGroup = AppHost.ControlToolkit.CreateContainer(nameof(moveGroup), null);
        moveTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        moveButton1 = AppHost.ControlToolkit.CreateImageButton(OnMoveButtonClick, x + minus);
        moveButton2 = AppHost.ControlToolkit.CreateImageButton(OnMoveButtonClick, x);
        moveButton3 = AppHost.ControlToolkit.CreateImageButton(OnMoveButtonClick, y + minus);
        moveButton4 = AppHost.ControlToolkit.CreateImageButton(OnMoveButtonClick, y);
        moveButton5 = AppHost.ControlToolkit.CreateImageButton(OnMoveButtonClick, z + minus);
        moveButton6 = AppHost.ControlToolkit.CreateImageButton(OnMoveButtonClick, z);
        // Steps start at 0, so a click before any edit moves by zero. The range is ±10000 mm in
        // 0.1 steps.
        moveStepX = AppHost.ControlToolkit.CreateUnitInput(nameof(moveStepX), 0f, -10000f, 10000f, 0.1f, "mm");
        moveStepY = AppHost.ControlToolkit.CreateUnitInput(nameof(moveStepY), 0f, -10000f, 10000f, 0.1f, "mm");
        moveStepZ = AppHost.ControlToolkit.CreateUnitInput(nameof(moveStepZ), 0f, -10000f, 10000f, 0.1f, "mm");
        // Three widths match the three items each following row passes: negative button, step
        // input, positive button.
        moveTable.SetPalette(new float[] { 30f, 40f, 30f });
        moveTable.SetOptions(new object[] { moveButton1, moveStepX, moveButton2 });
        moveTable.SetOptions(new object[] { moveButton3, moveStepY, moveButton4 });
        moveTable.SetOptions(new object[] { moveButton5, moveStepZ, moveButton6 });
        moveGroup.AddChild(moveTable);
        positionGroup = AppHost.ControlToolkit.CreateContainer(nameof(positionGroup), null);
        positionTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        positionX = AppHost.ControlToolkit.CreateUnitInput(nameof(positionX), 0f, -10000f, 10000f, 0.1f, "mm");
        positionY = AppHost.ControlToolkit.CreateUnitInput(nameof(positionY), 0f, -10000f, 10000f, 0.1f, "mm");
        positionZ = AppHost.ControlToolkit.CreateUnitInput(nameof(positionZ), 0f, -10000f, 10000f, 0.1f, "mm");
        positionOrigin = AppHost.ControlToolkit.CreateEnumComboBox<FCore.pelleria.BoundingBoxSideLocation>(nameof(positionOrigin));
        // A single column, so each position field and the origin combo box sit on their own row.
        positionTable.SetPalette(new float[] { 100f });
        positionTable.SetOptions(new object[] { positionX });
        positionTable.SetOptions(new object[] { positionY });
        positionTable.SetOptions(new object[] { positionZ });
        positionTable.SetOptions(new object[] { positionOrigin });
        positionGroup.AddChild(positionTable);
        rotateGroup = AppHost.ControlToolkit.CreateContainer(nameof(rotateGroup), null);
        rotateTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        rotateButton1 = AppHost.ControlToolkit.CreateImageButton(OnRotateButtonClick, x + minus);
        rotateButton2 = AppHost.ControlToolkit.CreateImageButton(OnRotateButtonClick, x);
        rotateButton3 = AppHost.ControlToolkit.CreateImageButton(OnRotateButtonClick, y + minus);
        rotateButton4 = AppHost.ControlToolkit.CreateImageButton(OnRotateButtonClick, y);
        rotateButton5 = AppHost.ControlToolkit.CreateImageButton(OnRotateButtonClick, z + minus);
        rotateButton6 = AppHost.ControlToolkit.CreateImageButton(OnRotateButtonClick, z);
        // Rotation steps are limited to ±360 degrees and also start at 0.
        rotateAngleX = AppHost.ControlToolkit.CreateUnitInput(nameof(rotateAngleX), 0f, -360f, 360f, 0.1f, "deg");
        rotateAngleY = AppHost.ControlToolkit.CreateUnitInput(nameof(rotateAngleY), 0f, -360f, 360f, 0.1f, "deg");
        rotateAngleZ = AppHost.ControlToolkit.CreateUnitInput(nameof(rotateAngleZ), 0f, -360f, 360f, 0.1f, "deg");
        // Unchecked by default; CreateTransformSettings reads it on every action.
        rotateAroundCenterToggle = AppHost.ControlToolkit.CreateTextItem(nameof(rotateAroundCenterToggle), nameof(TransformSettings.RotateAroundCommonCenter), false);
        rotateTable.SetPalette(new float[] { 30f, 40f, 30f });
        rotateTable.SetOptions(new object[] { rotateButton1, rotateAngleX, rotateButton2 });
        rotateTable.SetOptions(new object[] { rotateButton3, rotateAngleY, rotateButton4 });
        rotateTable.SetOptions(new object[] { rotateButton5, rotateAngleZ, rotateButton6 });
        rotateTable.SetOptions(new object[] { rotateAroundCenterToggle });
        rotateGroup.AddChild(rotateTable);
        alignToPixelGridToggle = AppHost.ControlToolkit.CreateTextItem(nameof(alignToPixelGridToggle), nameof(TransformSettings.AutomaticAlignToPixelGrid), false);
        RootNode.AddChildren(new IPropertyBag[] { moveGroup, positionGroup, rotateGroup, alignToPixelGridToggle, ControlRow });
    }

    /// <summary>
    /// Editing any one position field, or changing the origin, triggers an absolute move using all
    /// three fields together.
    /// </summary>
    protected override void OnLoaded()
    {
        positionX.AddScaleChangedHandler(OnPositionChanged);
        positionY.AddScaleChangedHandler(OnPositionChanged);
        positionZ.AddScaleChangedHandler(OnPositionChanged);
        positionOrigin.AddChangedHandler(OnOriginChanged);
    }

    /// <summary>
    /// Deliberately empty: changes to the base's secondary controls run no transform here.
    /// </summary>
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Any model change refreshes the panel, so positions and enabled state follow the scene.
    /// </summary>
    private void OnModelsChanged(ChangedEventArgs e)
    {
        RefreshPanel();
    }

    /// <summary>
    /// Refreshes the panel from the current models. IsFillingControls stays true while values are written, so
    /// OnPositionChanged and OnOriginChanged ignore these writes and do not move anything.
    /// </summary>
    protected override void RefreshPanel()
    {
        IsFillingControls = true;
        int count = AppSettings.CountDisplayModels();
        // SetSecondaryControlEnabled activates positionGroup whenever any model exists; the next
        // line narrows that. For example, with two models, move and rotate stay active but
        // position is inactive.
        SetSecondaryControlEnabled(count > 0);
        positionGroup.IsActive(count == 1);

        if (count > 0)
        {
            // Each axis step field gets its own theme colour while models exist, and grey when
            // there are none.
            moveStepX.SetTint(ThemeConfig.GetAlertColor());
            moveStepY.SetTint(ThemeConfig.GetHighlightColor());
            moveStepZ.SetTint(ThemeConfig.GetLinkColor());
        }
        else
        {
            moveStepX.SetTint(SKColors.LightGray);
            moveStepY.SetTint(SKColors.LightGray);
            moveStepZ.SetTint(SKColors.LightGray);
        }

        if (AppSettings.CountDisplayModels() == 1)
        {
            // Z is taken from the box centre's Height component. With zero or several models, all
            // fields show 0 instead.
            RenderContext model = AppSettings.GetDisplayModels().First();
            positionX.Ratio(model.GetPrimaryBox().Center().X);
            positionY.Ratio(model.GetPrimaryBox().Center().Y);
            positionZ.Ratio(model.GetPrimaryBox().Center().Height);
        }
        else
        {
            positionX.Ratio(0f);
            positionY.Ratio(0f);
            positionZ.Ratio(0f);
        }

        IsFillingControls = false;
    }

    /// <summary>
    /// The heading is checked for the X string first, then Y, and any other heading is treated as
    /// Z. A heading containing the minus string flips the sign. For example, step X 2.5 with the
    /// negative X button gives MoveRelative(-2.5, 0, 0).
    /// </summary>
    private void OnMoveButtonClick(object sender, EventArgs e)
    {
        string heading = ((IImageItem)sender).Heading().ToString();

        if (heading.Contains(ResourceStrings.GetString(1582384996)))
        {
            MoveRelative(moveStepX.Ratio() * (heading.Contains(ResourceStrings.GetString(1582502986)) ? -1 : 1), 0f, 0f);
            return;
        }

        if (heading.Contains(ResourceStrings.GetString(1582384924)))
        {
            MoveRelative(0f, moveStepY.Ratio() * (heading.Contains(ResourceStrings.GetString(1582502986)) ? -1 : 1), 0f);
            return;
        }

        MoveRelative(0f, 0f, moveStepZ.Ratio() * (heading.Contains(ResourceStrings.GetString(1582502986)) ? -1 : 1));
    }

    /// <summary>
    /// Same heading parsing as OnMoveButtonClick, but the signed angle goes to Rotate. For example,
    /// angle Z 90 with the positive Z button gives Rotate(0, 0, 90).
    /// </summary>
    private void OnRotateButtonClick(object sender, EventArgs e)
    {
        string heading = ((IImageItem)sender).Heading().ToString();

        if (heading.Contains(ResourceStrings.GetString(1582384996)))
        {
            Rotate(rotateAngleX.Ratio() * (heading.Contains(ResourceStrings.GetString(1582502986)) ? -1 : 1), 0f, 0f);
            return;
        }

        if (heading.Contains(ResourceStrings.GetString(1582384924)))
        {
            Rotate(0f, rotateAngleY.Ratio() * (heading.Contains(ResourceStrings.GetString(1582502986)) ? -1 : 1), 0f);
            return;
        }

        Rotate(0f, 0f, rotateAngleZ.Ratio() * (heading.Contains(ResourceStrings.GetString(1582502986)) ? -1 : 1));
    }

    private void OnPositionChanged(object sender, EventArgs e)
    {
        // Skips writes made by RefreshPanel; without this, filling the fields would move the model
        // to where it already is.
        if (IsFillingControls)
            return;

        MoveAbsolute(positionX.Ratio(), positionY.Ratio(), positionZ.Ratio());
    }

    private void OnOriginChanged(object sender, EventArgs e)
    {
        if (IsFillingControls)
            return;

        // Re-sends the displayed coordinates with the newly chosen origin read in
        // CreateTransformSettings.
        MoveAbsolute(positionX.Ratio(), positionY.Ratio(), positionZ.Ratio());
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Extends the base toggle to the three groups and the pixel-grid toggle; RefreshPanel then
    /// restricts positionGroup to exactly one model.
    /// </summary>
    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        base.SetSecondaryControlEnabled(enabled);
        positionGroup.IsActive(enabled);
        moveGroup.IsActive(enabled);
        rotateGroup.IsActive(enabled);
        alignToPixelGridToggle.IsActive(enabled);
    }

    /// <summary>
    /// Shared by all three actions. Toggles, origin and the model list are read at call time, so
    /// each transform uses the values on screen when it was triggered.
    /// </summary>
    private TransformSettings CreateTransformSettings()
    {
        TransformSettings settings = new TransformSettings
        {
            RotateAroundCommonCenter = rotateAroundCenterToggle.IsChecked(),
            AutomaticAlignToPixelGrid = alignToPixelGridToggle.IsChecked(),
            AbsoluteTranslationOrigin = positionOrigin.GetValue()
        };
        settings.StlObjects = AppSettings.GetDisplayModels();
        return settings;
    }

    private void MoveRelative(float x, float y, float z)
    {
        // Only the three translation deltas are set; IsAbsoluteTranslation and IsRotation are left
        // as the new settings object has them.
        TransformSettings settings = CreateTransformSettings();
        settings.TranslationX = x;
        settings.TranslationY = y;
        settings.TranslationZ = z;
        CommandRegistry.Transform.RunTransform(settings);
    }

    private void MoveAbsolute(float x, float y, float z)
    {
        TransformSettings settings = CreateTransformSettings();
        // Marks the translation values as target coordinates measured against
        // AbsoluteTranslationOrigin rather than offsets.
        settings.IsAbsoluteTranslation = true;
        settings.TranslationX = x;
        settings.TranslationY = y;
        settings.TranslationZ = z;
        CommandRegistry.Transform.RunTransform(settings);
    }

    private void Rotate(float x, float y, float z)
    {
        TransformSettings settings = CreateTransformSettings();
        // Only rotation fields are filled; translation values stay as the new settings object has
        // them.
        settings.IsRotation = true;
        settings.RotationX = x;
        settings.RotationY = y;
        settings.RotationZ = z;
        CommandRegistry.Transform.RunTransform(settings);
    }
}

/// <summary>
/// Draws two quadrilaterals in 0 to 1 coordinates: a front face, and a top face sharing the edge
/// from (0,1) to (0.8,1), drawn in the shadow colour.
/// </summary>
internal sealed class PolygonPainter : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKPoint[] front = new SKPoint[]
        {
            new SKPoint(0f, 0.2f),
            new SKPoint(0f, 1f),
            new SKPoint(0.8f, 1f),
            new SKPoint(0.8f, 0.2f)
        };
        DrawPolygon(front, HighlightColor(), false, ResourceStrings.GetString(1582508818), 1f);

        SKPoint[] top = new SKPoint[]
        {
            new SKPoint(0f, 1f),
            new SKPoint(0.8f, 1f),
            new SKPoint(1f, 0.6f),
            new SKPoint(0.2f, 0.6f)
        };
        DrawPolygon(top, ShadowColor(), false, ResourceStrings.GetString(1582508818), 1f);
    }
}

internal static partial class ProgressReporter
{
    /// <summary>
    /// Last reported percentage, shared by every caller across all runs.
    /// </summary>
    private static int lastPercent = 0;
    /// <summary>
    /// Lock object for the write of lastPercent.
    /// </summary>
    private static object syncRoot = new object();
    /// <summary>
    /// Format string filled with message, percent, current and total, in that order.
    /// </summary>
    private static string messageFormat = ResourceStrings.GetString(1582508388);

    /// <summary>
    /// Reports are dropped on the thread whose id is stored in AppHost.UiThreadId, and whenever there is
    /// no active view or workspace.
    /// </summary>
    private static bool CanReport()
    {
        if (AppHost.UiThreadId == Thread.CurrentThread.ManagedThreadId)
            return false;

        // The scene layer's jobs (the slice dialog's SliceSession) are its active workspace.
        if (AppSettings.GetActiveView() == null && SceneState.GetActiveWorkspace() == null)
            return false;

        return true;
    }

    /// <summary>
    /// model must not be null, because its ModelName is read. The name is placed between two
    /// resource strings ahead of the message.
    /// </summary>
    public static void Log(int current, int total, string message, RenderContext model)
    {
        Log(current, total, ResourceStrings.GetString(1582502364) + model.ModelName + ResourceStrings.GetString(1582502356) + message);
    }

    public static void Log(int current, int total, string message, string name)
    {
        Log(current, total, ResourceStrings.GetString(1582502364) + name + ResourceStrings.GetString(1582502356) + message);
    }

    public static void Log(int current, int total, string message)
    {
        if (!CanReport())
            return;

        // A current count below the stored percentage resets it. For example, after a run ended at
        // 100, a new run reporting current 5 starts over from 0.
        if (current < lastPercent)
            lastPercent = 0;

        int percent = MathUtil.ToPercent(current, total);
        // Only strictly rising percentages pass: a second report at 50 after 50 is dropped.
        if (percent <= lastPercent)
            return;

        lock (syncRoot)
        {
            lastPercent = percent;
        }

        string text = string.Format(messageFormat, new object[] { message, percent, current, total });

        // With AppHost.RunsInConsole set, progress goes to the console instead of the view.
        if (AppHost.RunsInConsole)
        {
            Console.WriteLine(text);
            return;
        }

        (AppSettings.GetActiveView()?.GetContext() ?? SceneState.GetActiveWorkspace()?.GetContext())?.Invoke(text, current, total, string.Empty);
    }
}

/// <summary>
/// Maps an FRights value onto an item: Full sets locked and active, Hidden sets unlocked and
/// inactive, and ReadOnly sets locked and inactive.
/// </summary>
internal sealed class AccessRightsHelper
{
    public static void ApplyRights(INamedItem item, int rights)
    {
        // Any integer casts without error. Values other than the three named ones match no branch,
        // so the item is left unchanged.
        FCore.pelleria.FRights right = (FCore.pelleria.FRights)rights;

        if (right == FCore.pelleria.FRights.Full)
        {
            item.IsLocked(true);
            item.IsActive(true);
            return;
        }

        if (right == FCore.pelleria.FRights.Hidden)
        {
            item.IsLocked(false);
            item.IsActive(false);
            return;
        }

        if (right == FCore.pelleria.FRights.ReadOnly)
        {
            item.IsLocked(true);
            item.IsActive(false);
        }
    }

    public static bool CanEdit(int rights)
    {
        FCore.pelleria.FRights right = (FCore.pelleria.FRights)rights;
        // True only for ReadOnly and Full; Hidden and every other value give false.
        return right == FCore.pelleria.FRights.ReadOnly || right == FCore.pelleria.FRights.Full;
    }
}

/// <summary>
/// Draws a grey sector spanning 0 to 180 degrees inside the box from 0.1 to 0.9, overlaid by a
/// filled oval in the foreground colour.
/// </summary>
internal sealed class GaugeArcPainter : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawSector(SKColors.Gray, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
        DrawFilledOval(ForegroundColor(), 0.1f, 0.35f, 0.8f, 0.3f);
    }
}

/// <summary>
/// Draws two uprights at x 0.2 and 0.8, two crossing diagonals between them, a thicker base line at
/// y 0.95, and a rectangle outline over the top band from 0 to 0.2.
/// </summary>
internal sealed class LatticeSupportGenerator : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawLine(0.2f, 0.2f, 0.2f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.2f, 0.2f, 0.8f, 0.9f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.2f, 0.9f, ThemeConfig.GetBorderFillColor(), 2f);
        DrawLine(0f, 0.95f, 1f, 0.95f, ThemeConfig.GetHeaderFillColor(), 3f);
        DrawRectangle(0f, 0f, 1f, 0.2f, ThemeConfig.GetAccentFillColor(), false, 1f);
    }
}


/// <summary>
/// Page for hollowing and mesh-reduction options. It shows the resulting cell size and size
/// warnings, and starts or cancels the background hollowing job.
/// </summary>
internal sealed class ScanSettingsPage : IPresenter
{
    private INamedItem hollowGroup;
    private IDisplaySettings hollowTable;
    private IColorItem hollowInfoLabel;
    private IColorItem wallThicknessLabel;
    private IFloatItem wallThickness;
    private IColorItem resolutionLabel;
    private IPropertyBag2 resolution;
    private IColorItem cellSizeLabel;
    private IImageToggle runAfterToggle;
    private INamedItem reduceGroup;
    private IDisplaySettings reduceTable;
    private IImageToggle reduceMeshToggle;
    private IColorItem reduceLabel;
    private IPropertyBag2 reduceBy;
    private IColorItem warningLabel;

    public ScanSettingsPage(ISceneNode node) : base(node, ResourceStrings2.lmg(), typeof(ShapeDefaults))
    {
        LoadSettings();
        EventBus.Instance().Subscribe<ChangedEventArgs>(OnModelsChanged, GetInstanceId());
        RefreshPanel();
    }

    protected override void BuildControls()
    {
        LayOutControlRow(true);

        hollowGroup = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.lmh(), null);
        hollowTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        hollowInfoLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lmb());
        wallThicknessLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.nja());
        // Wall thickness starts at 1 and ranges from 0.05 to 50 in 0.1 steps.
        wallThickness = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582389605), 1f, 0.05f, 50f, 0.1f, ResourceStrings.GetString(1582504287));
        resolutionLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mmz());
        // Resolution starts at 100 and ranges from 100 to 400 in steps of 1. RefreshPanel maps it
        // to a 0 to 100 argument.
        resolution = AppHost.ControlToolkit.CreatePercentRange(ResourceStrings.GetString(1582389534), 100, 100, 400, 1, ResourceStrings.GetString(1582507575), false);
        resolution.SetPriority(0);
        cellSizeLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.meh());
        runAfterToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582389519), ResourceStrings2.ndb(), false);
        warningLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.njb());
        // RefreshPanel clears this label with IsLocked(false) on every pass and sets
        // IsLocked(true) when a warning text applies.
        warningLabel.SetCategory(ItemKind.Warning);

        hollowTable.SetPalette(new float[] { 40f, 60f });
        hollowTable.SetOptions(new object[] { hollowInfoLabel });
        hollowTable.SetOptions(new object[] { wallThicknessLabel, wallThickness });
        hollowTable.SetOptions(new object[] { resolutionLabel, resolution });
        hollowTable.SetOptions(new object[] { cellSizeLabel });
        hollowTable.SetOptions(new object[] { warningLabel });
        hollowTable.SetOptions(new object[] { runAfterToggle });
        hollowGroup.AddChild(hollowTable);

        reduceGroup = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mlp(), null);
        reduceTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        // Reduction is on by default, with reduceBy starting at 20 in a 0 to 100 range.
        reduceMeshToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582389556), ResourceStrings2.mlo(), true);
        reduceBy = AppHost.ControlToolkit.CreatePercentRange(ResourceStrings.GetString(1582389547), 20, 0, 100, 1, ResourceStrings.GetString(1582507575), false);
        reduceLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mlm());

        reduceTable.SetPalette(new float[] { 40f, 60f });
        reduceTable.SetOptions(new object[] { reduceMeshToggle });
        reduceTable.SetOptions(new object[] { reduceLabel });
        reduceTable.SetOptions(new object[] { reduceBy });
        reduceGroup.AddChild(reduceTable);

        BindingManager.AddChildren(new IPropertyBag[] { hollowGroup, reduceGroup, ControlRow });
    }

    /// <summary>
    /// Every option that affects the cell size, the warnings or reduceBy's active state triggers a
    /// refresh. reduceMeshToggle is hooked through AddLoadedHandler.
    /// </summary>
    protected override void SubscribeEvents()
    {
        resolution.AddChangedHandler(OnSettingChanged);
        reduceMeshToggle.AddLoadedHandler(OnSettingChanged);
        reduceBy.AddChangedHandler(OnSettingChanged);
        wallThickness.AddScaleChangedHandler(OnSettingChanged);
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        // With ggg false a new job is started; otherwise the request cancels the running job.
        if (!ggg)
        {
            // If ClearBases returns false, nothing is started and BeginJob is never called.
            if (!Profiler.ClearBases(AppSettings.GetDisplayModels().ToList()))
                return;

            HollowingSettings settings = new HollowingSettings();
            settings.ReduceBy = reduceBy.GetFirstIndex();
            settings.ReduceMesh = reduceMeshToggle.IsChecked();
            settings.WallThickness = wallThickness.Ratio();
            settings.Resolution = resolution.GetFirstIndex();
            // ToList takes the model list as it stands at save time, so later scene changes don't
            // alter the job's input.
            settings.StlObjects = AppSettings.GetDisplayModels().ToList();

            // BeginJob must come before StartHollowing. Every path then reaches FinishJob: right
            // here when no background work starts, otherwise in OnHollowingFinished.
            BeginJob();

            if (CommandRegistry.Hollowing.StartHollowing(new LogCallback(ReportJobProgress), new CommandCallback(OnHollowingFinished), settings) != CommandResult.BackgroundWorkStarted)
            {
                FinishJob(null);
                return;
            }
        }
        else
        {
            CancelJob();
        }
    }

    /// <summary>
    /// Runs the completion through Profiler.RunOnUiThread. GetActiveView() is dereferenced there,
    /// so a view must exist when the job ends. The step is recorded only when the job was not
    /// cancelled and returned no message. FinishJob runs in every case.
    /// </summary>
    private void OnHollowingFinished(bool cancelled, object result, string message)
    {
        Profiler.RunOnUiThread(() =>
        {
            AppSettings.GetActiveView().PublishCommands(message);

            if (!cancelled && string.IsNullOrEmpty(message))
            {
                // The cast requires result to be a SupportBatch on success, or it throws before
                // FinishJob runs.
                SupportBatch batch = (SupportBatch)result;
                AppSettings.UndoStack.AddStep(batch, false);

                // When the run-after toggle is checked, the transparent-mode command is clicked
                // right after the undo step is added.
                if (runAfterToggle.IsChecked())
                    CommandRegistry.TransparentMode.PerformClick();
            }

            base.FinishJob(null);
        });
    }

    private void OnSettingChanged(object sender, EventArgs e)
    {
        // Ignores changes raised while RefreshPanel itself writes controls.
        if (IsFillingControls)
            return;

        RefreshPanel();
    }

    private void OnModelsChanged(ChangedEventArgs e)
    {
        RefreshPanel();
    }

    protected override void RefreshPanel()
    {
        // Refreshes only when GetActiveView() returns null; otherwise the controls are left
        // untouched.
        if (AppSettings.GetActiveView() != null)
            return;

        IsFillingControls = true;
        SetControlsEnabled(AppSettings.CountDisplayModels() > 0);
        // reduceBy is usable only while the reduce toggle is checked.
        reduceBy.IsActive(reduceMeshToggle.IsChecked());
        warningLabel.IsLocked(false);

        if (AppSettings.CountDisplayModels() > 0)
        {
            // Starting at float.MinValue lets the first model set the maximum, so the label shows
            // the largest cell size over all models.
            float maxCellSize = float.MinValue;
            float cellSize, minDimension;

            foreach (RenderContext model in AppSettings.GetDisplayModels())
            {
                // Integer division maps resolution to 0 to 100: 100 gives 33 - 33 = 0, 250 gives
                // 83 - 33 = 50, and 400 gives 133 - 33 = 100.
                cellSize = CellLookupTables.ComputeThickness(model.GetPrimaryBox().Size(), resolution.GetFirstIndex() / 3 - 33);
                // The smallest extent of the model's box across X, Y and Height.
                minDimension = Math.Min(model.GetPrimaryBox().Size().X, Math.Min(model.GetPrimaryBox().Size().Height, model.GetPrimaryBox().Size().Y));
                maxCellSize = Math.Max(cellSize, maxCellSize);

                // Warns when fewer than four cells fit the smallest extent. For example, 10 / 3 ≈
                // 3.3 triggers it. Otherwise it warns when the wall is over a third of that
                // extent: 2.5 > 6 / 3. A later model's text overwrites an earlier one, and the
                // label stays flagged.
                if (minDimension / cellSize < 4f)
                {
                    warningLabel.IsLocked(true);
                    warningLabel.SetDisplayedText(ResourceStrings2.msn());
                }
                else if (wallThickness.Ratio() > minDimension / 3f)
                {
                    warningLabel.SetDisplayedText(ResourceStrings2.lmf());
                    warningLabel.IsLocked(true);
                }
            }

            cellSizeLabel.SetDisplayedText(ResourceStrings2.meh() + ResourceStrings.GetString(1582503020) + maxCellSize.ToString(ResourceStrings.GetString(1582456484)) + ResourceStrings.GetString(1582389723));
        }
        else
        {
            // With no models, the cell-size label is blanked instead of showing float.MinValue.
            cellSizeLabel.SetDisplayedText(string.Empty);
        }

        IsFillingControls = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Extends the base enable to both option groups; RefreshPanel then narrows reduceBy by the
    /// toggle.
    /// </summary>
    protected override void SetControlsEnabled(bool enabled)
    {
        base.SetControlsEnabled(enabled);
        hollowGroup.IsActive(enabled);
        reduceGroup.IsActive(enabled);
    }
}
