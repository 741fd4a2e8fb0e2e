/*
 * Runs the automatic-support panel. The user edits a support profile, picks target objects, and
 * starts a background generator. The panel can also edit locked point-fill and crease items, then
 * apply them back as one undoable change. Handlers from the message bus and from the settings
 * model all end in RefreshView, which switches the buttons between three modes: idle,
 * area-selection tool and mark tool. While a generator is the scene's active workspace the panel's
 * controls stay disabled, and OnGenerationFinished clears the workspace before refreshing. Panel
 * edits reach a profile only through SaveProfile, and LoadProfile pushes a profile back into the
 * panel.
 */
using FCore.pelleria;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SupportController : PersistentControl {

    private IFrameSettings headerFrame;
    private LabelControl settingsLabel;
    private IFrameSettings objectsFrame;
    private ProgressBar progressBar;
    private INamedColorItem statusText;
    private IDocumentStore settingsDock;
    private Button2 runButton;
    private Button2 selectButton;
    private Button2 removeButton;
    private Button2 saveProfileButton;
    private Button2 addProfileButton;
    private Button2 resetButton;
    private IFrameSettings actionsFrame;
    private LabelControl pointCountLabel;
    private LabelControl creaseCountLabel;
    private IFrameSettings profileFrame;
    private IFrameSettings footerFrame;
    private Button2 markButton;
    private Button2 confirmButton;
    private Button2 applyButton;
    private IFloatSettings spacingInput;
    private EnumSelector<PointSampling> samplingSelector;
    private CheckBoxInput fillCheck;
    private IFloatSettings rotationInput;
    private IFloatSettings creaseThicknessInput;
    private CheckBoxInput edgeCheck;
    private IFloatSettings offsetInput;
    private EnumSelector<PointPlacement> placementSelector;
    /// <summary>
    /// Version read by the last LoadProfile. SaveProfile stamps it back onto whichever profile it
    /// writes.
    /// </summary>
    private int profileVersion;
    /// <summary>
    /// Main parameter tree. The foot and structure sections are rebuilt from its current foot and
    /// structure types.
    /// </summary>
    private SupportSettingsModel settingsModel;
    private ObjectSettingsPanel footSettings;
    private ObjectSettingsPanel structureSettings;
    /// <summary>
    /// Objects captured when the selection or mark tool starts. Generate uses this list instead of
    /// the current targets while that tool is still active, then empties it.
    /// </summary>
    private List<ObjectGroup> pendingObjects;
    /// <summary>
    /// Static, so it is shared by every panel instance. It is true only during
    /// OnSelectionRefreshed, which makes OnProfileLoaded skip reloading the panel while a profile
    /// is being added.
    /// </summary>
    private static bool isAddingProfile;

    /// <summary>
    /// The automatic-support panel. lattice is set when the power-lattice command opens it: the
    /// panel's structure type then starts as LargeLattice (the profile takes it when it is saved or
    /// a run starts).
    /// </summary>
    public SupportController(IToolItem owner, bool lattice) : base(owner, LocalizedStrings.LocalizedText2213(), typeof(SupportController)) {
        // Created before InitializeUI so the list exists before any layout or handler code can
        // touch it.
        pendingObjects = new List<ObjectGroup>();
        InitializeUI();
        if (lattice) {
            settingsModel.SetStructureType(SupportStructureType.LargeLattice);
        }
        // Every subscription is keyed by this instance's id. Bus messages for refresh, view
        // changes and generic changes all end in RefreshView, and a Notice cancels generation.
        MessageBus.GetInstance().Subscribe<RefreshEvent>(OnRefreshEvent, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ViewChangedMessage>(OnViewChanged, GetInstanceId());
        MessageBus.GetInstance().Subscribe<RefreshArgs>(OnRefreshArgs, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(OnChangedMessage, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ProfileLoadedArgs>(OnProfileLoaded, GetInstanceId());
        MessageBus.GetInstance().Subscribe<Notice>(OnNotice, GetInstanceId());
        // Runs after the optional LargeLattice switch, so the structure section is built for the
        // type the panel actually starts with.
        UpdateFootSupport();
        UpdateStructureSupport();
        RefreshView();
    }

    /// <summary>
    /// Profile buttons, object buttons, run button with progress, the profile settings with the
    /// foot and structure sections, and the locked-item editor (counts, point and crease values,
    /// mark/confirm/apply), above the base action row.
    /// </summary>
    protected override void BuildLayout() {
        BuildFullLayout();
        ControlFactory f = AppStartup.Controls;
        // Writes the panel values into the scene's current profile, then persists the application
        // settings.
        saveProfileButton = f.CreateButton((a, d) => { SaveProfile(SceneState.GetSupportProfile()); SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty); }, LocalizedStrings.LocalizedText284(), null);
        // Static handler: adding a profile is routed through OnSelectionRefreshed so the
        // isAddingProfile guard wraps it.
        addProfileButton = f.CreateButton(OnSelectionRefreshed, "+", null);
        // Created with no handler; OnInitializeLayout attaches OnResetClicked later. The same
        // applies to the other buttons created with null here.
        resetButton = f.CreateButton(null, LocalizedStrings.ButtonResetText(), null);
        headerFrame = f.CreateRuleSet(null);
        // Three column weights that sum to 100, one per button passed to ApplyValues below.
        headerFrame.SetValues(new float[] { 34, 33, 33 });
        headerFrame.ApplyValues(new object[] { saveProfileButton, addProfileButton, resetButton });
        selectButton = f.CreateButton(null, string.Empty, null);
        removeButton = f.CreateButton(null, string.Empty, null);
        objectsFrame = f.CreateRuleSet(null);
        objectsFrame.SetValues(new float[] { 50, 50 });
        objectsFrame.ApplyValues(new object[] { selectButton, removeButton });
        // The run button starts with this icon; SetControlsEnabled swaps it for a cross while a
        // run is in progress and back again afterwards.
        runButton = f.CreateButton(null, string.Empty, IconCache.GetIcon(typeof(ShapeSketchPage), null));
        progressBar = f.CreateProgressBar();
        statusText = f.CreateLabel(string.Empty);
        actionsFrame = f.CreateRuleSet(null);
        actionsFrame.SetValues(new float[] { 100 });
        // Each ApplyValues call adds one row to the single-column frame: run button, progress bar,
        // then status text.
        actionsFrame.ApplyValues(new object[] { runButton });
        actionsFrame.ApplyValues(new object[] { progressBar });
        actionsFrame.ApplyValues(new object[] { statusText });
        settingsModel = new SupportSettingsModel();
        // The tree must be built before the dock adds settingsModel.RootGroup on the next lines.
        settingsModel.BuildParameterTree();
        settingsDock = f.CreateDocumentStore();
        settingsDock.SaveAs(nameof(settingsModel), LocalizedStrings.LocalizedText2213(), null);
        settingsDock.AddNode(settingsModel.RootGroup, nameof(settingsModel), true);
        settingsLabel = f.CreateGroup(LocalizedStrings.LocalizedText2213(), null);
        settingsLabel.AddNode(settingsDock);
        pointCountLabel = f.CreateGroup(string.Empty, null);
        creaseCountLabel = f.CreateGroup(string.Empty, null);
        SupportProfile profile = SceneState.GetSupportProfile();
        // The locked-item inputs start from the scene profile, with a range of 0.1 to 10 and a
        // step of 0.1. OnRefreshEvent overwrites them from the locked items it finds.
        spacingInput = f.CreateFloatInput(LocalizedStrings.SpacingLabelText(), profile.CriticalSurfaceDensity, 0.1f, 10f, 0.1f, "mm", string.Empty);
        samplingSelector = f.CreateEnumSelector<PointSampling>(nameof(PointSampling), string.Empty);
        fillCheck = f.CreateCheckBox(nameof(fillCheck), nameof(SupportProfile.CriticalSurfaceSampleBorder), profile.CriticalSurfaceSampleBorder);
        rotationInput = f.CreateFloatInput(nameof(SupportProfile.CriticalSurfaceOffset), profile.CriticalSurfaceOffset, 0f, 10f, 0.1f, "mm", string.Empty);
        pointCountLabel.AddNode(spacingInput);
        pointCountLabel.AddNode(samplingSelector);
        pointCountLabel.AddNode(fillCheck);
        pointCountLabel.AddNode(rotationInput);
        creaseThicknessInput = f.CreateFloatInput(nameof(SupportProfile.CreaseDensity), profile.CreaseDensity, 0.1f, 10f, 0.1f, "mm", string.Empty);
        edgeCheck = f.CreateCheckBox(nameof(edgeCheck), nameof(SupportProfile.CreaseOffset), profile.CreaseOffset);
        offsetInput = f.CreateFloatInput(nameof(SupportProfile.CreaseOffsetAmount), profile.CreaseOffsetAmount, 0f, 10f, 0.1f, "mm", string.Empty);
        placementSelector = f.CreateEnumSelector<PointPlacement>(nameof(PointPlacement), string.Empty);
        creaseCountLabel.AddNode(creaseThicknessInput);
        creaseCountLabel.AddNode(edgeCheck);
        creaseCountLabel.AddNode(offsetInput);
        creaseCountLabel.AddNode(placementSelector);
        markButton = f.CreateButton(null, string.Empty, null);
        confirmButton = f.CreateButton(null, LocalizedStrings.TextDone(), null);
        applyButton = f.CreateButton(null, LocalizedStrings.ApplyText(), null);
        footerFrame = f.CreateRuleSet(null);
        footerFrame.SetValues(new float[] { 34, 33, 33 });
        footerFrame.ApplyValues(new object[] { markButton, confirmButton, applyButton });
        profileFrame = f.CreateRuleSet(null);
        profileFrame.SetValues(new float[] { 100 });
        profileFrame.ApplyValues(new object[] { pointCountLabel });
        profileFrame.ApplyValues(new object[] { creaseCountLabel });
        profileFrame.ApplyValues(new object[] { footerFrame });
        // Registers all the top-level frames with the owner, ending with the base class's
        // tableLayout.
        Owner.AddItems(new IPersistable[] { headerFrame, objectsFrame, actionsFrame, settingsLabel, profileFrame, tableLayout });
    }

    protected override void OnInitializeLayout() {
        // Handlers are attached here rather than in BuildLayout, so the buttons already exist when
        // this runs.
        removeButton.AddClickHandler(OnRemoveClicked);
        runButton.AddClickHandler(OnRunClicked);
        selectButton.AddClickHandler(OnSelectClicked);
        markButton.AddClickHandler(OnMarkClicked);
        confirmButton.AddClickHandler(OnConfirmClicked);
        applyButton.AddClickHandler(OnApplyClicked);
        resetButton.AddClickHandler(OnResetClicked);
        settingsModel.SubscribeEvents();
        // Density changes push the current structure top diameter back into the model; see
        // OnDensityChanged.
        settingsModel.AddDensityChanged(OnDensityChanged);
        settingsModel.AddStructureChanged(OnStructureChanged);
        // A change of foot type rebuilds only the foot section; structure changes rebuild only the
        // structure section.
        settingsModel.AddFootChanged((a, d) => { UpdateFootSupport(); });
        settingsModel.AddAngleChanged(OnAngleChanged);
    }
    private void OnStructureChanged(object a, EventArgs d) {
        UpdateStructureSupport();
    }
    /// <summary>
    /// Replaces the foot section of the dock. It closes the old entry and disposes the old panel,
    /// then adds a panel for the model's current foot type. Raft uses the profile's base-plate
    /// settings and FeetConnector uses the feet-connector settings. Any other type gets a header
    /// with no settings panel, and footSettings stays null.
    /// </summary>
    protected void UpdateFootSupport() {
        settingsDock.Close(EncodedStringTable.LookupString(-2032600335));
        if (footSettings != null) {
            footSettings.Dispose();
            footSettings = null;
        }
        FAttachedObjectSettings settings = SceneState.GetSupportProfile().SupportFeetConnectorSettings;
        SupportFootType footType = settingsModel.GetFootType();
        if (footType == SupportFootType.Raft) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600335), LocalizedStrings.TextRaftFoot(), IconCache.GetIcon(typeof(CircleLineIcon), null));
            settings = SceneState.GetSupportProfile().SupportBasePlateSetting;
        }
        else if (footType == SupportFootType.FeetConnector) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600335), LocalizedStrings.LocalizedText2032478475(), IconCache.GetIcon(typeof(FeetConnectorIcon), null));
            settings = SceneState.GetSupportProfile().SupportFeetConnectorSettings;
        }
        else {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600335), LocalizedStrings.LocalizedText215(), IconCache.GetIcon(typeof(EmptyPattern), null));
            settings = null;
        }
        // footSettings is non-null only when a settings object was chosen, which is what
        // SaveProfile, LoadProfile and SetSettingsEnabled check for.
        if (settings != null) {
            footSettings = new ObjectSettingsPanel(settings);
            settingsDock.AddNode(footSettings.RootPanel, EncodedStringTable.LookupString(-2032600335), true);
        }
    }
    /// <summary>
    /// Same pattern as UpdateFootSupport for the structure section. SinglePoles, Lattice,
    /// CrossSupport, LatticeSplit and LargeLattice each map to their own profile settings. Any
    /// other type leaves structureSettings null, and GetSupportDiameter then falls back to 0.5.
    /// </summary>
    protected void UpdateStructureSupport() {
        settingsDock.Close(EncodedStringTable.LookupString(-2032600347));
        structureSettings?.Dispose();
        structureSettings = null;
        FAttachedObjectSettings settings = null;
        SupportStructureType structureType = settingsModel.GetStructureType();
        if (structureType == SupportStructureType.SinglePoles) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600347), LocalizedStrings.LocalizedText0523(), IconCache.GetIcon(typeof(SinglePoleIcon), null));
            settings = SceneState.GetSupportProfile().SupportSingleSetting;
        }
        else if (structureType == SupportStructureType.Lattice) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600347), LocalizedStrings.ResourceText294(), IconCache.GetIcon(typeof(ShapeSetupA), null));
            settings = SceneState.GetSupportProfile().SupportLatticeSetting;
        }
        else if (structureType == SupportStructureType.CrossSupport) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600347), LocalizedStrings.LocalizedText2032478070(), IconCache.GetIcon(typeof(QuadSampleScene), null));
            settings = SceneState.GetSupportProfile().SupportCrossSettings;
        }
        else if (structureType == SupportStructureType.LatticeSplit) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600347), LocalizedStrings.LocalizedText1533(), IconCache.GetIcon(typeof(FrameIcon), null));
            settings = SceneState.GetSupportProfile().SupportLatticeSplitSetting;
        }
        else if (structureType == SupportStructureType.LargeLattice) {
            settingsDock.SaveAs(EncodedStringTable.LookupString(-2032600347), LocalizedStrings.ResourceText280(), IconCache.GetIcon(typeof(TestPatternLayoutBuilder), null));
            settings = SceneState.GetSupportProfile().SupportLargeLatticeSettings;
        }
        if (settings != null) {
            structureSettings = new ObjectSettingsPanel(settings);
            settingsDock.AddNode(structureSettings.RootPanel, EncodedStringTable.LookupString(-2032600347), true);
        }
    }
    private void OnResetClicked(object a, EventArgs d) {
        // Discards unsaved panel edits by reloading from the scene's current profile.
        LoadProfile(SceneState.GetSupportProfile());
    }
    protected override void OnBeforeSerialize() {
        // Before the panel is serialized, its values are reset to the scene profile, so unsaved
        // edits are not kept.
        LoadProfile(SceneState.GetSupportProfile());
    }
    /// <summary>
    /// Counts the locked items on the target objects and fills the locked-item editor. Each value
    /// starts from the scene profile and is replaced by each locked item found, so the last locked
    /// point fill or crease in iteration order wins. Example: two locked point fills and one locked
    /// crease give pointCount 2, creaseCount 1 and total 3, which enables Apply and Confirm.
    /// </summary>
    private void OnRefreshEvent(RefreshEvent message) {
        int pointCount = 0;
        int creaseCount = 0;
        float spacing = SceneState.GetSupportProfile().CriticalSurfaceDensity;
        PointSampling sampling = SceneState.GetSupportProfile().PointSampling;
        bool filled = SceneState.GetSupportProfile().CriticalSurfaceSampleBorder;
        float rotation = SceneState.GetSupportProfile().CriticalSurfaceOffset;
        float thickness = SceneState.GetSupportProfile().CreaseDensity;
        foreach (ObjectGroup obj in GetTargetObjects()) {
            if (obj.SupportData != null) {
                // Only locked operations count. Unlocked ones leave the counts and inputs alone.
                foreach (ModelItem item in obj.SupportData.GetOperations().Where(i => i.IsLocked())) {
                    PointFillElement fill = item as PointFillElement;
                    if (fill != null) {
                        spacing = fill.GetSpacing();
                        sampling = fill.GetSampling();
                        rotation = fill.GetRotation();
                        filled = fill.IsFilled();
                        pointCount++;
                    }
                    else {
                        CreaseChainItem crease = item as CreaseChainItem;
                        if (crease != null) {
                            thickness = crease.GetThickness();
                            creaseCount++;
                        }
                    }
                }
            }
        }
        int total = pointCount + creaseCount;
        creaseCountLabel.SetTitle(LocalizedStrings.LocalizedText2032494475() + EncodedStringTable.LookupString(-2032514448) + creaseCount.ToString() + EncodedStringTable.LookupString(-2032514488) + LocalizedStrings.LocalizedText2762());
        pointCountLabel.SetTitle(LocalizedStrings.LocalizedText2913() + EncodedStringTable.LookupString(-2032514448) + pointCount.ToString() + EncodedStringTable.LookupString(-2032514488) + LocalizedStrings.LocalizedText2762());
        applyButton.SetTitle(LocalizedStrings.LocalizedText1782() + EncodedStringTable.LookupString(-2032504282) + total.ToString() + EncodedStringTable.LookupString(-2032504274));
        // With no locked items both buttons are disabled, since there is nothing to apply or
        // confirm.
        applyButton.SetActive(total > 0);
        confirmButton.SetActive(total > 0);
        spacingInput.SetWidth(spacing);
        samplingSelector.SetValue(sampling);
        fillCheck.SetWidth(filled);
        rotationInput.SetWidth(rotation);
        creaseThicknessInput.SetWidth(thickness);
    }
    private void OnViewChanged(ViewChangedMessage message) {
        RefreshView();
    }
    private void OnRefreshArgs(RefreshArgs message) {
        RefreshView();
    }
    private void OnChangedMessage(ChangedMessage2 message) {
        RefreshView();
    }
    /// <summary>
    /// Skipped while RefreshView holds isCollapsed, so model events raised during a refresh do not
    /// trigger a redraw. Otherwise it redraws and publishes OptionFlags.
    /// </summary>
    private void OnAngleChanged(object a, EventArgs d) {
        if (isCollapsed) {
            return;
        }
        RenderQueue.Refresh();
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
    /// <summary>
    /// Reads the model's critical angle inside SelectionHelper.InvokeOnUiThread. The method returns
    /// whatever the delegate wrote before the call came back, or 0 if it had not run.
    /// </summary>
    public float ReadTopDiameter() {
        float value = 0f;
        SelectionHelper.InvokeOnUiThread(() => {
            value = settingsModel.GetCriticalAngle();
        });
        return value;
    }
    /// <summary>
    /// Same pattern as ReadTopDiameter, but for the model's non-critical angle.
    /// </summary>
    public float ReadBottomDiameter() {
        float value = 0f;
        SelectionHelper.InvokeOnUiThread(() => {
            value = settingsModel.GetNonCriticalAngle();
        });
        return value;
    }
    /// <summary>
    /// The buttons are updated even during a profile add. The reload and the second save-button
    /// update happen only when no add is in progress.
    /// </summary>
    private void OnProfileLoaded(ProfileLoadedArgs message) {
        saveProfileButton.SetActive(SceneState.CanEditSupportProfile());
        addProfileButton.SetActive(true);
        if (isAddingProfile) {
            return;
        }
        LoadProfile(SceneState.GetSupportProfile());
        saveProfileButton.SetActive(SceneState.CanEditSupportProfile());
    }
    /// <summary>
    /// Sets the static flag around the scene's add-profile call, so OnProfileLoaded on every panel
    /// skips LoadProfile while the new profile is loaded.
    /// </summary>
    public static void OnSelectionRefreshed(object a, EventArgs d) {
        isAddingProfile = true;
        SceneState.OnAddSupportProfile(a, d);
        isAddingProfile = false;
    }
    private void OnNotice(Notice message) {
        CancelGeneration();
    }
    /// <summary>
    /// Skipped during RefreshView. Otherwise it copies the structure top diameter (0.5 when there
    /// is no structure panel) into the model's density.
    /// </summary>
    private void OnDensityChanged(object a, EventArgs d) {
        if (isCollapsed) {
            return;
        }
        settingsModel.SetDensity(GetSupportDiameter());
    }
    private void OnRunClicked(object a, EventArgs d) {
        RequestGeneration();
    }
    /// <summary>
    /// Starts the area-selection tool for the current targets; does nothing when there are none.
    /// The targets are kept in pendingObjects so Generate can use them after the tool changes the
    /// selection. When active objects exist, selected objects that are not active are unhighlighted
    /// and added to SceneState.selectedObjects.
    /// </summary>
    private void OnSelectClicked(object a, EventArgs d) {
        List<ObjectGroup> objects = GetTargetObjects();
        if (objects.Count == 0) {
            return;
        }
        pendingObjects.Clear();
        pendingObjects.AddRange(objects);
        if (SceneState.CountActiveObjects() > 0) {
            foreach (ObjectGroup obj in SceneState.GetSelectedObjects()) {
                if (SceneState.GetActiveObjects().Contains(obj)) {
                    continue;
                }
                obj.IsHighlighted = false;
                SceneState.selectedObjects.Add(obj);
            }
        }
        SelectionTask task = new SelectionTask(LocalizedStrings.TextSelectAreas(), null, true);
        task.SetIsPersistent(false);
        task.SetIsPaused(true);
        // Pressing enter in the tool calls RequestGeneration, which sees the tool still active and
        // runs only the support-building stage.
        task.SetEnterAction(new Action(RequestGeneration));
        SceneState.SetTool(task, false);
        AppHost.Instance().SetToolPanelVisible(true);
    }
    /// <summary>
    /// Acts as a start/cancel toggle. With no active workspace it starts a run: while the selection
    /// or mark tool is active it pauses the scene and calls Generate with only the last flag true,
    /// otherwise with all three flags true. When a workspace already exists it cancels instead.
    /// </summary>
    public void RequestGeneration() {
        if (SceneState.GetActiveWorkspace() == null) {
            if (SceneState.IsToolOfType(typeof(SelectionTask)) || SceneState.IsToolOfType(typeof(ObjectMarkPage))) {
                SceneState.SetPaused(true);
                Generate(false, false, true);
                return;
            }
            Generate(true, true, true);
            return;
        }
        CancelGeneration();
    }
    /// <summary>
    /// After the user confirms, gathers the selected items of every target into one composite
    /// change. It runs the change through undoHistory only if at least one child was collected, so
    /// an empty selection adds no undo step.
    /// </summary>
    private void OnRemoveClicked(object a, EventArgs d) {
        List<ObjectGroup> objects = GetTargetObjects();
        if (objects.Count == 0) {
            return;
        }
        if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.LocalizedText2863(), LocalizedStrings.TextRemoveSupportsQuestion())) {
            CompositeGroup changes = new CompositeGroup();
            foreach (ObjectGroup obj in objects) {
                CompositeGroup items = obj.GetSelectedItems(true, true);
                if (items.HasChildren()) {
                    changes.AddChildren(items.Children);
                }
            }
            if (changes.HasChildren()) {
                SceneState.undoHistory.Execute(changes, false);
            }
        }
    }
    /// <summary>
    /// Rewrites every locked point fill and crease on the target objects with the editor values and
    /// redraws their geometry. Each old node whose Id matches the item id gets a TreeItemAdapter
    /// entry, and each newly drawn node gets a ChildLink entry. All entries go into one composite
    /// change, so a single undo covers the whole apply.
    /// </summary>
    private void OnApplyClicked(object a, EventArgs d) {
        CompositeGroup changes = new CompositeGroup();
        List<ObjectGroup> objects = GetTargetObjects();
        float spacing = spacingInput.GetWidth();
        PointSampling sampling = samplingSelector.GetValue();
        bool filled = fillCheck.GetWidth();
        float rotation = rotationInput.GetWidth();
        float thickness = creaseThicknessInput.GetWidth();
        bool edges = edgeCheck.GetWidth();
        float offset = offsetInput.GetWidth();
        bool rebuild = true;
        foreach (ObjectGroup obj in objects) {
            if (obj.SupportData != null) {
                Vector33[] vertices = null;
                Vector33[] normals = null;
                // Iterates over a ToList copy of the operations, so drawing can change the
                // object's operations without disturbing this loop.
                foreach (ModelItem item in obj.SupportData.GetOperations().ToList()) {
                    if (item.IsLocked()) {
                        // The transformed vertices and normals of the first mesh are fetched at
                        // most once per object, and only if it has a locked item.
                        if (vertices == null || normals == null) {
                            vertices = obj.GetMeshes().First().GetTransformedVertices();
                            normals = obj.GetMeshes().First().GetTransformedNormals();
                        }
                        List<Node> nodes = obj.SupportData.GetNodes();
                        foreach (Node node in nodes.Where(n => n.Id == item.GetItemId())) {
                            changes.AddChild(new TreeItemAdapter(obj, node));
                        }
                        List<Node> created = new List<Node>();
                        // The diameter comes from the structure panel (0.5 fallback). The height
                        // adds the object's GetAngle value to the height of the slicer's layer 0.
                        float diameter = GetSupportDiameter();
                        float height = obj.GetAngle() + SceneState.GetSlicer().GetLayer(0).Height;
                        // The two type checks are separate ifs, and an item that matches neither
                        // still gets its old nodes added but draws nothing new.
                        if (item is CreaseChainItem) {
                            CreaseChainItem crease = (CreaseChainItem)item;
                            crease.SetThickness(thickness);
                            crease.DrawGeometry(obj.GetMeshes().First(), created, height, edges, offset, rebuild, diameter, vertices, normals, null, null);
                        }
                        if (item is PointFillElement) {
                            PointFillElement fill = (PointFillElement)item;
                            fill.SetSpacing(spacing);
                            fill.SetFilled(filled);
                            fill.SetRotation(rotation);
                            fill.SetSampling(sampling);
                            fill.DrawGeometry(obj.GetMeshes().First(), created, height, edges, offset, rebuild, diameter, vertices, normals, null, null);
                        }
                        foreach (Node node in created) {
                            changes.AddChild(new ChildLink(obj, node));
                        }
                    }
                }
            }
        }
        if (changes.HasChildren()) {
            SceneState.undoHistory.Execute(changes, false);
        }
        // Published even when nothing changed, so listeners are told to refresh either way.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
    private void OnConfirmClicked(object a, EventArgs d) {
        AppHost.Instance().FinishTool();
    }
    private void OnMarkClicked(object a, EventArgs d) {
        StartSupportJob();
    }
    /// <summary>
    /// Same flow as OnSelectClicked, but it opens ObjectMarkPage instead of the selection tool.
    /// RefreshView then shows the locked-item editor for that tool.
    /// </summary>
    public void StartSupportJob() {
        List<ObjectGroup> objects = GetTargetObjects();
        if (objects.Count == 0) {
            return;
        }
        pendingObjects.Clear();
        pendingObjects.AddRange(objects);
        if (SceneState.CountActiveObjects() > 0) {
            foreach (ObjectGroup obj in SceneState.GetSelectedObjects()) {
                if (SceneState.GetActiveObjects().Contains(obj)) {
                    continue;
                }
                obj.IsHighlighted = false;
                SceneState.selectedObjects.Add(obj);
            }
        }
        ObjectMarkPage page = new ObjectMarkPage(LocalizedStrings.LocalizedText2032498327(), null, true);
        page.SetIsPersistent(false);
        page.SetIsPaused(true);
        page.SetEnterAction(new Action(RequestGeneration));
        SceneState.SetTool(page, false);
        AppHost.Instance().SetToolPanelVisible(true);
    }
    /// <summary>
    /// Requests cancellation of a running workspace and disables the run, select and remove
    /// buttons. Only OnGenerationFinished, through SetControlsEnabled(true), turns them back on.
    /// </summary>
    private void CancelGeneration() {
        if (SceneState.GetActiveWorkspace().IsRunning()) {
            SceneState.GetActiveWorkspace().Cancel();
        }
        runButton.SetTitle(LocalizedStrings.TextCancelling());
        runButton.SetActive(false);
        selectButton.SetActive(false);
        removeButton.SetActive(false);
    }
    /// <summary>
    /// Does nothing when no objects are selected. While a selection or mark tool is active, the
    /// pending objects replace the current targets and the tool is reset. The three flags are
    /// passed unchanged to SupportGenerator.Start.
    /// </summary>
    private void Generate(bool detectAreas, bool placePoints, bool buildSupports) {
        if (SceneState.CountSelectedObjects() == 0) {
            return;
        }
        List<ObjectGroup> objects = GetTargetObjects();
        if (SceneState.IsToolOfType(typeof(SelectionTask)) || SceneState.IsToolOfType(typeof(ObjectMarkPage))) {
            objects.Clear();
            objects.AddRange(pendingObjects);
            pendingObjects.Clear();
            SceneState.ResetTool();
        }
        // By default the run uses a duplicate of the scene profile, filled from the panel below,
        // so the stored profile is untouched.
        SupportProfile profile = SceneState.GetSupportProfile().Duplicate(SceneState.GetMachine().Id, false, string.Empty);
        bool runWithCopy = true;
        // When saving on run is set and the profile is editable, the panel values are written into
        // the scene profile itself and the settings are saved. The run then uses that profile
        // rather than the copy.
        if (SceneState.GetSettings().SupportingSaveSettingsOnRun) {
            if (SceneState.CanEditSupportProfile()) {
                profile = SceneState.GetSupportProfile();
                SaveProfile(profile);
                SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
                runWithCopy = false;
            }
        }
        if (runWithCopy) {
            SaveProfile(profile);
        }
        // The generator takes its floor from the scene slicer's first layer (as in the direct job): the slicer plans these objects' layers first.
        SceneState.GetSlicer().CreateZLayers(objects, SceneState.GetPrintProfile());
        SupportGenerator generator = new SupportGenerator(new LogCallback(OnProgress), new ExportContext2(OnGenerationFinished), objects, profile);
        // The generator becomes the active workspace before it starts. Until OnGenerationFinished
        // clears it, RefreshView returns early and RequestGeneration cancels instead of starting
        // again.
        SceneState.SetActiveWorkspace(generator);
        generator.Start(detectAreas, placePoints, buildSupports);
        SceneState.ApplyViewSettings(false);
        runButton.SetTitle(LocalizedStrings.TextCancel());
        // Disables everything except the run button, which now acts as Cancel, and shows the
        // progress bar and the empty status line.
        SetControlsEnabled(false);
        statusText.SetTitle(string.Empty);
        progressBar.SetValue(0);
    }
    /// <summary>
    /// Callback from the generator. All cleanup runs through SelectionHelper.InvokeOnUiThread. The
    /// workspace is cleared before RefreshView, because RefreshView does nothing while a workspace
    /// is set.
    /// </summary>
    private void OnGenerationFinished(bool success, string log) {
        SelectionHelper.InvokeOnUiThread(() => {
            SceneState.GetActiveWorkspace()?.WriteLog(log);
            SceneState.GetActiveWorkspace()?.Dispose();
            SceneState.SetActiveWorkspace(null);
            SceneState.ResetTool();
            RefreshView();
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
            SetControlsEnabled(true);
        });
    }
    /// <summary>
    /// The progress bar and status text are visible exactly when the controls are disabled, that
    /// is, during a run. Save stays off for profiles that cannot be edited, even when enabled is
    /// true.
    /// </summary>
    private void SetControlsEnabled(bool enabled) {
        progressBar.SetVisible(!enabled);
        statusText.SetVisible(!enabled);
        selectButton.SetActive(enabled);
        removeButton.SetActive(enabled);
        confirmButton.SetActive(enabled);
        saveProfileButton.SetActive(enabled && SceneState.CanEditSupportProfile());
        applyButton.SetActive(enabled);
        markButton.SetActive(enabled);
        primaryAction.SetActive(enabled);
        removeButton.SetActive(enabled);
        resetButton.SetActive(enabled);
        addProfileButton.SetActive(enabled);
        if (enabled) {
            runButton.SetIcon(IconCache.GetIcon(typeof(ShapeSketchPage), null));
            return;
        }
        runButton.SetIcon(IconCache.GetIcon(typeof(CrossMarker), null));
    }
    /// <summary>
    /// Enables or disables the settings group, the model panel and whichever foot and structure
    /// panels currently exist.
    /// </summary>
    private void SetSettingsEnabled(bool enabled) {
        settingsLabel.SetActive(enabled);
        settingsModel.SetPanelEnabled(enabled);
        if (footSettings != null) {
            footSettings.RootPanel.SetActive(enabled);
        }
        if (structureSettings != null) {
            structureSettings.RootPanel.SetActive(enabled);
        }
    }
    /// <summary>
    /// The generator callback is marshalled through SelectionHelper.InvokeOnUiThread. The message
    /// is padded to at least 100 characters, and only progress drives the bar, clamped to 0 to 100;
    /// for example 130 shows as 100. The total argument is not read.
    /// </summary>
    private void OnProgress(string message, int progress, int total, string detail) {
        SelectionHelper.InvokeOnUiThread(() => {
            statusText.SetTitle(message.PadRight(100));
            progressBar.SetValue(MathUtil.Clamp(progress, 0, 100));
        });
    }
    /// <summary>
    /// Profiles below version 2 are migrated first. The resulting version is remembered for
    /// SaveProfile. The foot and structure panels read from the scene's current profile, which is
    /// also what every caller here passes.
    /// </summary>
    private void LoadProfile(SupportProfile profile) {
        if (profile.Version < 2) {
            profile.MigrateSettings();
        }
        profileVersion = profile.Version;
        settingsModel.ApplyProfile(profile);
        footSettings?.LoadFromProfile(SceneState.GetSupportProfile());
        structureSettings?.LoadFromProfile(SceneState.GetSupportProfile());
    }
    /// <summary>
    /// Returns the top diameter of whichever structure settings type the panel currently creates.
    /// It returns 0.5 when there is no structure panel or the type matches none of the five cases.
    /// CreateSettings is called on every call.
    /// </summary>
    public float GetSupportDiameter() {
        if (structureSettings == null) {
            return 0.5f;
        }
        FAttachedObjectSettings settings = structureSettings.CreateSettings();
        FSupportSingleSettings single = settings as FSupportSingleSettings;
        if (single != null) {
            return single.DiameterTop;
        }
        FSupportLatticeSettings lattice = settings as FSupportLatticeSettings;
        if (lattice != null) {
            return lattice.DiameterTop;
        }
        FSupportLatticeSplitSettings latticeSplit = settings as FSupportLatticeSplitSettings;
        if (latticeSplit != null) {
            return latticeSplit.DiameterTop;
        }
        FSupportCrossSettings cross = settings as FSupportCrossSettings;
        if (cross != null) {
            return cross.DiameterTop;
        }
        FSupportLargeLatticeSettings largeLattice = settings as FSupportLargeLatticeSettings;
        if (largeLattice != null) {
            return largeLattice.DiameterTop;
        }
        return 0.5f;
    }
    /// <summary>
    /// Writes the panel state into profile: the version from the last LoadProfile, the model
    /// values, then the foot and structure sections if they exist.
    /// </summary>
    public void SaveProfile(SupportProfile profile) {
        profile.Version = profileVersion;
        settingsModel.ReadProfile(profile);
        footSettings?.SaveToProfile(profile);
        structureSettings?.SaveToProfile(profile);
    }
    /// <summary>
    /// Targets are empty when nothing is selected. If any objects are active, the active objects
    /// are the targets. Otherwise all selected objects are targets only when
    /// SupportingSelectAllByDefault is set; without it the list is empty.
    /// </summary>
    private List<ObjectGroup> GetTargetObjects() {
        if (SceneState.CountSelectedObjects() == 0) {
            return new List<ObjectGroup>();
        }
        if (SceneState.CountActiveObjects() > 0) {
            return SceneState.GetActiveObjects();
        }
        if (SceneState.GetSettings().SupportingSelectAllByDefault) {
            return SceneState.GetSelectedObjects();
        }
        return new List<ObjectGroup>();
    }
    /// <summary>
    /// Rebuilds the button states, and does nothing while a generator is running. isCollapsed is
    /// held for the whole body as a guard: nested calls return at once, and density and angle
    /// handlers skip their work. The button titles use the active-objects wording unless no objects
    /// are active and select-all-by-default is set.
    /// </summary>
    protected override void RefreshView() {
        if (SceneState.GetActiveWorkspace() != null) {
            return;
        }
        if (isCollapsed) {
            return;
        }
        isCollapsed = true;
        SelectionHelper.InvokeOnUiThread(() => {
            List<ObjectGroup> objects = GetTargetObjects();
            if (SceneState.CountActiveObjects() > 0 || !SceneState.GetSettings().SupportingSelectAllByDefault) {
                runButton.SetTitle(LocalizedStrings.ResourceText064());
                selectButton.SetTitle(LocalizedStrings.LocalizedText2032523580());
                removeButton.SetTitle(LocalizedStrings.LocalizedText2032478363());
            }
            else {
                runButton.SetTitle(LocalizedStrings.ResourceText054());
                selectButton.SetTitle(LocalizedStrings.LocalizedText2032498405());
                removeButton.SetTitle(LocalizedStrings.LocalizedText2032495988());
            }
            markButton.SetTitle(LocalizedStrings.LocalizedText2032498362());
            // Selection-tool mode: only Run (shown as Done) and the Cancel primary action stay
            // usable. The locked-item editor and the settings are disabled.
            if (SceneState.IsToolOfType(typeof(SelectionTask))) {
                removeButton.SetActive(false);
                runButton.SetActive(true);
                runButton.SetTitle(LocalizedStrings.TextDone());
                confirmButton.SetActive(false);
                applyButton.SetActive(false);
                selectButton.SetActive(false);
                markButton.SetActive(false);
                saveProfileButton.SetActive(false);
                addProfileButton.SetActive(false);
                resetButton.SetActive(false);
                primaryAction.SetTitle(LocalizedStrings.TextCancel());
                primaryAction.SetTooltip(LocalizedStrings.LocalizedText2032499455());
                creaseCountLabel.SetActive(false);
                pointCountLabel.SetActive(false);
                SetSettingsEnabled(false);
                return;
            }
            // Mark-tool mode: like selection mode, but Confirm stays active and the locked-item
            // counts and inputs are shown.
            if (SceneState.IsToolOfType(typeof(ObjectMarkPage))) {
                removeButton.SetActive(false);
                runButton.SetActive(true);
                runButton.SetTitle(LocalizedStrings.TextDone());
                confirmButton.SetActive(true);
                applyButton.SetActive(false);
                selectButton.SetActive(false);
                markButton.SetActive(false);
                saveProfileButton.SetActive(false);
                addProfileButton.SetActive(false);
                resetButton.SetActive(false);
                primaryAction.SetTitle(LocalizedStrings.TextCancel());
                primaryAction.SetTooltip(LocalizedStrings.LocalizedText2032499455());
                SetSettingsEnabled(false);
                creaseCountLabel.SetActive(true);
                pointCountLabel.SetActive(true);
                return;
            }
            SetSettingsEnabled(true);
            creaseCountLabel.SetActive(false);
            pointCountLabel.SetActive(false);
            primaryAction.SetTitle(LocalizedStrings.TextGenerate());
            primaryAction.SetTooltip(LocalizedStrings.TextGenerateTooltip());
            saveProfileButton.SetActive(SceneState.CanEditSupportProfile());
            addProfileButton.SetActive(true);
            resetButton.SetActive(true);
            // Idle mode with no targets disables every object action. With targets, Select and
            // Mark need at least one target that has support data.
            if (objects.Count == 0) {
                removeButton.SetActive(false);
                selectButton.SetActive(false);
                runButton.SetActive(false);
                markButton.SetActive(false);
                confirmButton.SetActive(false);
                applyButton.SetActive(false);
            }
            else {
                removeButton.SetActive(true);
                runButton.SetActive(true);
                selectButton.SetActive(objects.Count(o => o.SupportData != null) > 0);
                markButton.SetActive(objects.Count(o => o.SupportData != null) > 0);
                confirmButton.SetActive(false);
                applyButton.SetActive(false);
            }
            settingsModel.RefreshDependentStates();
        });
        isCollapsed = false;
    }
    /// <summary>
    /// Clears the pending objects, disposes the foot and structure panels and the model, then lets
    /// the base class dispose.
    /// </summary>
    public override void Dispose() {
        pendingObjects.Clear();
        footSettings?.Dispose();
        structureSettings?.Dispose();
        settingsModel.Dispose();
        base.Dispose();
    }
    /// <summary>
    /// A save request from the base action row starts or cancels a run, the same as the run button.
    /// </summary>
    protected override void OnSaveRequested(object a, EventArgs d) {
        OnRunClicked(a, d);
    }
}
