/*
 * Holds several UI commands, JSON-bound data classes and a panel that previews and adds a rim mesh
 * around the machine's platform outlines. The panel reads its three numeric inputs and one check
 * box, rebuilds the rim on every input change or scene message, and shows it as a viewport
 * preview; saving builds the same mesh again and adds it through the undo history. The import
 * command loads a job folder behind a progress dialog and makes the loaded job the only enabled
 * one. The sprue command opens a tool host once the scene accepts its tool. The data classes keep
 * unknown JSON properties in extension dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Part record bound to JSON by property name; unknown properties land in ExtraValues rather than
/// being dropped.
/// </summary>
internal sealed class PartInfo {
    private string identifier;
    private string versionText;
    private string displayName;
    private string source;
    private float volume;
    private float surface;
    private float ratio;
    private string model;
    private string supports;
    private List<ChangeLogEntry> modificationList;
    private Dictionary<string, JsonElement> extraValues;
    /// <summary>
    /// Path of the part on disk, kept apart from the JSON-bound properties.
    /// </summary>
    [NonSerialized]
    public string localPath;
    public string id {
        get {
            return identifier;
        }
        set {
            identifier = value;
        }
    }
    public string version {
        get {
            return versionText;
        }
        set {
            versionText = value;
        }
    }
    public string name {
        get {
            return displayName;
        }
        set {
            displayName = value;
        }
    }
    public string sourceUri {
        get {
            return source;
        }
        set {
            source = value;
        }
    }
    public float volume_mm3 {
        get {
            return volume;
        }
        set {
            volume = value;
        }
    }
    public float surface_mm2 {
        get {
            return surface;
        }
        set {
            surface = value;
        }
    }
    public float supportRatio {
        get {
            return ratio;
        }
        set {
            ratio = value;
        }
    }
    public string modelUri {
        get {
            return model;
        }
        set {
            model = value;
        }
    }
    public string supportsUri {
        get {
            return supports;
        }
        set {
            supports = value;
        }
    }
    public List<ChangeLogEntry> modifications {
        get {
            return modificationList;
        }
        set {
            modificationList = value;
        }
    }
    /// <summary>
    /// With System.Text.Json, properties in the JSON that match no other member are collected here
    /// and written back on serialization, so a round trip keeps them.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtraValues {
        get {
            return extraValues;
        }
        set {
            extraValues = value;
        }
    }
}

[ToolbarHint("Import job folder", CommandCategory.Job, "Import a slice job folder into the software to view. This automatically detects image files as layers inside the slice folder.", 0)]
internal sealed class ImportJobFolderCommand : ElementBase2 {
    /// <summary>
    /// The category and description are set from the same looked-up string.
    /// </summary>
    public ImportJobFolderCommand() : base(EncodedStringTable.LookupString(-2032663894)) {
        SetCategory(EncodedStringTable.LookupString(-2032488818));
        SetDescription(EncodedStringTable.LookupString(-2032488818));
        SetElementType(typeof(ShapesDemo));
        SetModified(true);
        SetHelpText(LocalizedStrings.LocalizedText291());
    }
    public override string GetTag() {
        return LocalizedStrings.ResourceText158();
    }
    public override string GetDescription() {
        return LocalizedStrings.ResourceText158();
    }
    /// <summary>
    /// The base handler runs first, then the folder dialog opens at the user's Desktop; nothing
    /// happens if the dialog is cancelled.
    /// </summary>
    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        using (ConfigurationSession folderDialog = AppStartup.dialogFactory.CreateFolderDialog()) {
            folderDialog.SetInitialFolder(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            if (folderDialog.ShowDialog()) {
                ProgressDialog progress = new ProgressDialog(AppStartup.dialogFactory.CreateProgressHost(EncodedStringTable.LookupString(-2032662938), true), LocalizedStrings.ResourceText158());
                // The task reports through the progress dialog, which shows the result message and
                // the status updates; the last argument is passed as true.
                IProgressReporter task = new DataLoadTask(new MessageCallback(progress.ShowResult), new LogCallback(progress.UpdateStatus), folderDialog.GetSelectedFolder(), true);
                progress.Attach(task);
                // A null result means the load produced no job, so the scene is left unchanged.
                if (progress.Result != null) {
                    // Every existing job is disabled before the import is added, so this loop
                    // never touches the new job and it becomes the only one not switched off here.
                    foreach (PrintJob job in SceneState.extraObjects) {
                        job.SetEnabled(false);
                    }
                    PrintJob imported = (PrintJob)progress.Result;
                    SceneState.extraObjects.Add(imported);
                    // Slicing is refreshed and JobsChangedMessage is published only after the list
                    // has changed, so listeners see the new job.
                    SceneState.RefreshSlicing();
                    MessageBus.GetInstance().Publish<JobsChangedMessage>(new JobsChangedMessage());
                }
                progress.Dispose();
            }
        }
    }
}


/// <summary>
/// Subscriptions are keyed by this panel's instance id. Every path that changes the preview goes
/// through RefreshView, which hands UpdatePreview to the UI thread.
/// </summary>
internal sealed class PlatformClosurePanel : PersistentControl {
    private LabelControl groupLabel;
    private IFrameSettings settingsFrame;
    private IFloatSettings heightInput;
    private IFloatSettings wallInput;
    private IFloatSettings offsetInput;
    private CheckBoxInput selectedOnlyCheck;
    public PlatformClosurePanel(IToolItem owner) : base(owner, AppHost.supportGeneratorElement) {
        InitializeUI();
        // Unloading a model and any scene change both rebuild the preview, since either can change
        // the platform outlines or the selection.
        MessageBus.GetInstance().Subscribe<ModelUnloadedMessage>(message => RefreshView(), GetInstanceId());
        MessageBus.GetInstance().Subscribe<SceneChangedMessage>(OnSceneChanged, GetInstanceId());
        // An initial refresh shows the preview as soon as the panel opens.
        RefreshView();
    }
    protected override void BuildLayout() {
        BuildFullLayout();
        groupLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText0562(), null);
        settingsFrame = AppStartup.notifier.CreateFrame(null);
        // The three float inputs are created with identical numeric arguments; only their
        // looked-up labels differ.
        heightInput = AppStartup.notifier.CreateFloatInput(EncodedStringTable.LookupString(-2032652151), 5f, 1f, 50f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
        offsetInput = AppStartup.notifier.CreateFloatInput(EncodedStringTable.LookupString(-2032651899), 5f, 1f, 50f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
        wallInput = AppStartup.notifier.CreateFloatInput(EncodedStringTable.LookupString(-2032599168), 5f, 1f, 50f, 1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
        selectedOnlyCheck = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032599147), LocalizedStrings.LocalizedText289(), false, string.Empty);
        // The frame gets two column values, 60 and 40; each ApplyValues call below adds one row: a
        // heading, three label/input pairs, then the check box by itself.
        settingsFrame.SetValues(new float[] { 60f, 40f });
        settingsFrame.ApplyValues(new object[] { LocalizedStrings.LocalizedText0572() });
        settingsFrame.ApplyValues(new object[] { LocalizedStrings.ResourceText086(), heightInput });
        settingsFrame.ApplyValues(new object[] { LocalizedStrings.LocalizedText276(), wallInput });
        settingsFrame.ApplyValues(new object[] { LocalizedStrings.LocalizedText3123(), offsetInput });
        settingsFrame.ApplyValues(new object[] { selectedOnlyCheck });
        groupLabel.SetContent(settingsFrame);
        // The group label wraps the settings frame and is registered with the owner together with
        // tableLayout.
        Owner.AddItems(new IPersistable[] { groupLabel, tableLayout });
    }
    /// <summary>
    /// Sets the widths of the inputs before the panel is serialized: 5 for height, 2 for offset and
    /// wall, and true for the check box.
    /// </summary>
    protected override void OnBeforeSerialize() {
        heightInput.SetWidth(5f);
        offsetInput.SetWidth(2f);
        wallInput.SetWidth(2f);
        selectedOnlyCheck.SetWidth(true);
    }
    /// <summary>
    /// All four inputs share one handler, so any edit rebuilds the preview with the current values.
    /// </summary>
    protected override void OnInitializeLayout() {
        offsetInput.AddChanged(new EventHandler(OnInputChanged));
        heightInput.AddChanged(new EventHandler(OnInputChanged));
        wallInput.AddChanged(new EventHandler(OnInputChanged));
        selectedOnlyCheck.AddCheckedChanged(new EventHandler(OnInputChanged));
    }
    private void OnInputChanged(object sender, EventArgs e) {
        RefreshView();
    }
    private void OnSceneChanged(SceneChangedMessage message) {
        RefreshView();
    }
    protected override void RefreshView() {
        SelectionHelper.InvokeOnUiThread(new Action(UpdatePreview));
    }
    /// <summary>
    /// Builds one rim per platform outline and merges all triangles into a single mesh. It returns
    /// null when no outline yields triangles; an outline whose top outer ring collapses is
    /// skipped.
    /// </summary>
    private MeshModel BuildRimMesh(ObjectThumbnail thumbnail) {
        DebugDraw.FlushAll();
        List<Triangle6> triangles = new List<Triangle6>();
        foreach (List<DoublePoint> outline in thumbnail.GetOutlines()) {
            List<FloatPoint> polygon = outline.Select(point => new FloatPoint((float)point.X, (float)point.Y)).ToList();
            if (selectedOnlyCheck.GetWidth()) {
                bool intersectsSelection = false;
                // The outline's bounds are tested against each selected object's secondary bounds
                // with a tolerance of 0.001; the first hit is enough, and outlines touching no
                // selection are skipped.
                BoundingBox3 polygonBounds = GeometryHelpers2.ComputeBounds(polygon, 0f);
                foreach (ObjectGroup selected in SceneState.GetSelectedObjects()) {
                    BoundingBox3 selectedBounds = selected.GetSecondaryBounds().ToBox();
                    if (polygonBounds.Intersects(selectedBounds, 0.001f)) {
                        intersectsSelection = true;
                        break;
                    }
                }
                if (!intersectsSelection) {
                    continue;
                }
            }
            // The outline is offset by the offset value and then simplified with Douglas-Peucker
            // at tolerance 0.1; every other ring is derived from this simplified outer ring.
            List<FloatPoint> outer = GeometryHelpers2.OffsetPolygon(polygon, offsetInput.GetWidth());
            outer = PolylineMath.SimplifyDouglasPeucker(outer, 0.1f);
            // Rings are offsets of outer: bottomOuter by -0.5, bottomInner by -offset, topOuter by
            // -wall, topInner by -(wall + offset). With offset 5 and wall 5 that is -0.5, -5, -5
            // and -10, so bottomInner and topOuter share the same offset.
            List<FloatPoint> bottomOuter = GeometryHelpers2.OffsetPolygon(outer, -0.5f);
            List<FloatPoint> bottomInner = GeometryHelpers2.OffsetPolygon(outer, -offsetInput.GetWidth());
            // Inner rings are reversed so they wind opposite to the outer ring they are paired
            // with in a face.
            bottomInner.Reverse(0, bottomInner.Count);
            List<FloatPoint> topInner = GeometryHelpers2.OffsetPolygon(outer, -(wallInput.GetWidth() + offsetInput.GetWidth()));
            List<FloatPoint> topOuter = GeometryHelpers2.OffsetPolygon(outer, -wallInput.GetWidth());
            // If inset by the wall the outline vanishes, there is no top face to build, so this
            // outline is skipped.
            if (topOuter.Count == 0) {
                continue;
            }
            topInner.Reverse(0, topInner.Count);
            List<List<FloatPoint>> bottomRings = new List<List<FloatPoint>>();
            bottomRings.Add(bottomOuter);
            // Whether the bottom face gets its inner ring depends on topInner, not bottomInner, so
            // both faces are ringed or both are solid for the same outline.
            if (topInner.Count > 0) {
                bottomRings.Add(bottomInner);
            }
            // The bottom face is built at z 0 with the flag true, the top face at the height value
            // with the flag false; both use 5000 as the last argument.
            triangles.AddRange(MeshBuilder2.BuildTriangles(bottomRings, 0f, true, 5000f));
            List<List<FloatPoint>> topRings = new List<List<FloatPoint>>();
            topRings.Add(topOuter);
            if (topInner.Count > 0) {
                topRings.Add(topInner);
            }
            triangles.AddRange(MeshBuilder2.BuildTriangles(topRings, heightInput.GetWidth(), false, 5000f));
            // The outer wall is built in two strips: outer to topOuter with 0.5 and the height,
            // then outer to bottomOuter with 0.5 and 0 and the flag true.
            triangles.AddRange(MeshBuilder2.BuildBoundaryTriangles(outer, topOuter, 0.5f, heightInput.GetWidth(), false));
            triangles.AddRange(MeshBuilder2.BuildBoundaryTriangles(outer, bottomOuter, 0.5f, 0f, true));
            // The inner wall joining bottomInner to topInner, from 0 to the height, is built only
            // when a top inner ring exists.
            if (topInner.Count > 0) {
                triangles.AddRange(MeshBuilder2.BuildBoundaryTriangles(bottomInner, topInner, 0f, heightInput.GetWidth(), true));
            }
        }
        if (triangles.Count > 0) {
            // All outlines share one mesh coloured with the settings' node colour.
            return new MeshModel(SceneState.GetSettings().NodeColor, triangles);
        }
        return null;
    }
    /// <summary>
    /// Closing the panel clears its preview from the viewport and publishes OptionFlags so
    /// listeners can update.
    /// </summary>
    public override void Dispose() {
        base.Dispose();
        AppStartup.GetMainWindow().viewport.ClearPreview(true);
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
    protected override void OnSaveRequested(object sender, EventArgs e) {
        string platformFile = SceneState.GetMachine().PlatformStlFileName;
        // Without a platform file name or a cached thumbnail for it there is nothing to build, so
        // a message is shown before any mode change.
        if (string.IsNullOrEmpty(platformFile) || !SceneState.thumbnailCache.ContainsKey(platformFile)) {
            valueLabel.SetText(LocalizedStrings.LocalizedText216());
            return;
        }
        // Mode three is set while the mesh is built and added; both exits after this point set
        // mode one again.
        SelectionHelper.SetModeThree();
        ObjectThumbnail thumbnail = SceneState.thumbnailCache[platformFile];
        ObjectGroup group = new ObjectGroup(LocalizedStrings.LocalizedText0562());
        // The mesh is rebuilt here from the current inputs, so the saved rim matches what the
        // preview shows for the same settings and selection.
        MeshModel mesh = BuildRimMesh(thumbnail);
        if (mesh == null) {
            SelectionHelper.SetModeOne();
            return;
        }
        // The group's mesh list is cleared and holds only the rim, and its position is set to the
        // centre of the mesh bounds before bounds and transform are updated.
        group.GetMeshes().Clear();
        group.GetMeshes().Add(mesh);
        group.SetPosition(mesh.GetBounds().GetCenter());
        group.UpdateBounds();
        group.UpdateTransform();
        group.SetAlignment(DisplayLayer.Support);
        // Adding the new group and issuing a StlListCommand for each existing Support-aligned
        // object go into one composite command, so a single undo reverts the whole step.
        CompositeGroup command = new CompositeGroup();
        command.AddChild(new ModelRegistrar(group));
        foreach (ObjectGroup existing in SceneState.stlObjects.Where(item => item.GetAlignment() == DisplayLayer.Support)) {
            command.AddChild(new StlListCommand(existing));
        }
        // The command is executed through the undo history with the flag false.
        SceneState.undoHistory.Execute(command, false);
        SelectionHelper.SetModeOne();
    }
    /// <summary>
    /// isCollapsed is set while the preview is rebuilt and cleared at the end; the old preview is
    /// removed first, so a failed build leaves the viewport empty.
    /// </summary>
    private void UpdatePreview() {
        isCollapsed = true;
        AppStartup.GetMainWindow().viewport.ClearPreview(true);
        string platformFile = SceneState.GetMachine().PlatformStlFileName;
        if (string.IsNullOrEmpty(platformFile) || !SceneState.thumbnailCache.ContainsKey(platformFile)) {
            valueLabel.SetText(LocalizedStrings.LocalizedText216());
            return;
        }
        ObjectThumbnail thumbnail = SceneState.thumbnailCache[platformFile];
        // A cached entry may be null; then nothing is shown and the label is left as it was.
        if (thumbnail != null) {
            MeshModel rim = BuildRimMesh(thumbnail); Mesh mesh = rim == null ? null : new Mesh(rim);
            if (mesh != null) {
                // The rim is shown with no transform or colour override and 0.5 as the last
                // argument; the status label is emptied on success and set to a message when no
                // outline produced triangles.
                AppStartup.GetMainWindow().viewport.ShowPreview(mesh, default(Matrix42?), default(SkiaSharp.SKColor?), 0.5f);
                valueLabel.SetText(string.Empty);
            } else {
                valueLabel.SetText(LocalizedStrings.LocalizedText239());
            }
        }
        isCollapsed = false;
        // OptionFlags is published after a preview build that got past the platform check.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
}

internal sealed partial class SprueCommand : ElementBase2 {
    public SprueCommand() : base(EncodedStringTable.LookupString(-2032650447)) {
        SetCategory(EncodedStringTable.LookupString(-2032482140));
        SetDescription(EncodedStringTable.LookupString(-2032482140));
        SetNotifying(true);
        SetElementType(typeof(BendArrowIcon));
        SetHelpText(LocalizedStrings.LocalizedText1683());
    }
    public override string GetTag() {
        return LocalizedStrings.LocalizedText1693();
    }
    public override string GetDescription() {
        return LocalizedStrings.LocalizedText1693();
    }
    /// <summary>
    /// The tool is offered with ApplySprue and ClearBusy as callbacks; the command is hidden, made
    /// read-only and given its editor only if SetTool accepts it.
    /// </summary>
    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        if (SceneState.SetTool(new ActionMenuItem(LocalizedStrings.LocalizedTextSprue(), new Action<SliceInfo>(ApplySprue), new Action(ClearBusy), true), false)) {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem host = AppStartup.dialogFactory.CreateToolHost(EncodedStringTable.LookupString(-2032498201), true);
            // The editor works on the sprue settings object held in the scene settings.
            AttachedObjectEditor editor = new AttachedObjectEditor(host, true, SceneState.GetSettings().SprueSingleSettings);
            AppStartup.GetMainWindow().ShowPanel(editor, host, true);
        }
    }
    /// <summary>
    /// Lifts only the read-only state set in OnChanged; the hidden state is left as it is.
    /// </summary>
    public void ClearBusy() {
        SetReadOnly(false);
    }
}

/// <summary>
/// Plain holder for an enabled flag, two points and a length; it derives no value itself, so the
/// length is whatever the caller stores.
/// </summary>
internal sealed class OverhangRecord {
    private bool enabled;
    private DoublePoint startPoint;
    private DoublePoint endPoint;
    private double length;
    public bool GetEnabled() {
        return enabled;
    }
    public void SetEnabled(bool value) {
        enabled = value;
    }
    public DoublePoint GetStartPoint() {
        return startPoint;
    }
    public void SetStartPoint(DoublePoint value) {
        startPoint = value;
    }
    public DoublePoint GetEndPoint() {
        return endPoint;
    }
    public void SetEndPoint(DoublePoint value) {
        endPoint = value;
    }
    public double GetLength() {
        return length;
    }
    public void SetLength(double value) {
        length = value;
    }
}

/// <summary>
/// Defaults apply to a new instance and to any property absent from the JSON: a 45-degree critical
/// overhang angle, a nesting origin at (0, 0) and a 10-unit minimum part distance.
/// </summary>
internal sealed class SupportOptions {
    private Dictionary<string, JsonElement> extraValues;
    private string optimization = EncodedStringTable.LookupString(-2032618076);
    private float overhangAngle = 45f;
    private string profile = Guid.Empty.ToString();
    private string nesting = EncodedStringTable.LookupString(-2032618150);
    private OriginPoint origin = new OriginPoint { x_mm = 0f, y_mm = 0f };
    private float partDistance = 10f;
    public SupportOptions() {
    }
    public string optimizationMode {
        get {
            return optimization;
        }
        set {
            optimization = value;
        }
    }
    public float criticalOverhangAngle_degree {
        get {
            return overhangAngle;
        }
        set {
            overhangAngle = value;
        }
    }
    public string supportProfile {
        get {
            return profile;
        }
        set {
            profile = value;
        }
    }
    public string nestingMode {
        get {
            return nesting;
        }
        set {
            nesting = value;
        }
    }
    public OriginPoint nestingOrigin {
        get {
            return origin;
        }
        set {
            origin = value;
        }
    }
    public float minPartDistance_mm {
        get {
            return partDistance;
        }
        set {
            partDistance = value;
        }
    }
    /// <summary>
    /// Keeps JSON properties that match no member, so they survive a round trip.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtraValues {
        get {
            return extraValues;
        }
        set {
            extraValues = value;
        }
    }
    public void Reset() {
    }
}

/// <summary>
/// Integer editor that parses text into a property by reflection, accepting only values between
/// Minimum and Maximum inclusive.
/// </summary>
internal sealed class IntegerRangeParameter : PropertyEditorBase {
    private int minimum;
    private int maximum;
    private int step;
    private string suffix;
    private bool allowEmpty;
    public IntegerRangeParameter(string name, string label, int minimum, int maximum, int step, string suffix, bool allowEmpty = false) : base(name, label) {
        Minimum = minimum;
        Maximum = maximum;
        Step = step;
        Suffix = suffix;
        AllowEmpty = allowEmpty;
    }
    public int Minimum {
        get {
            return minimum;
        }
        set {
            minimum = value;
        }
    }
    public int Maximum {
        get {
            return maximum;
        }
        set {
            maximum = value;
        }
    }
    public int Step {
        get {
            return step;
        }
        set {
            step = value;
        }
    }
    public string Suffix {
        get {
            return suffix;
        }
        set {
            suffix = value;
        }
    }
    public bool AllowEmpty {
        get {
            return allowEmpty;
        }
        set {
            allowEmpty = value;
        }
    }
    /// <summary>
    /// Step, Suffix and AllowEmpty are not consulted here; empty text fails int.TryParse and is
    /// rejected like any other non-number.
    /// </summary>
    public override bool TryParseInRange(object target, PropertyInfo property, string text) {
        int value = 0;
        // Parsing uses int.TryParse with the current culture; failure is logged with the display
        // name and the raw text, and the property is left as it was.
        if (!int.TryParse(text, out value)) {
            AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032525027), DisplayName, text));
            return false;
        }
        // Bounds are inclusive: with Minimum 1 and Maximum 10, "0" and "11" are logged and
        // rejected, while "1" and "10" are stored.
        if (value < Minimum || value > Maximum) {
            AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032524663), new object[] { DisplayName, text, Minimum, Maximum }));
            return false;
        }
        // The property is written only after both checks pass, so a rejected input never changes
        // the target.
        property.SetValue(target, value);
        return true;
    }
    /// <summary>
    /// A null value yields a fixed looked-up string; otherwise the display name, a looked-up
    /// separator and the value's ToString are joined.
    /// </summary>
    public override string FormatValue(object target, PropertyInfo property) {
        object value = property.GetValue(target);
        if (value == null) {
            return EncodedStringTable.LookupString(-2032524322);
        }
        return DisplayName + EncodedStringTable.LookupString(-2032523668) + value.ToString();
    }
}
