/*
 * Panel that cuts one model with a plane held by the active CutPlaneMode. The direction radio
 * group and three custom sliders set the plane normal, and each change moves the plane and
 * refreshes the controls. On save, the model's first mesh is sliced into parts, each optionally
 * repaired by PathSolver. The parts are registered as one undo step together with a StlListCommand
 * for the source, and the plane is then reset. SliceInfo messages refresh the panel, whose
 * controls are enabled only while the plane tool holds a model.
 */
using System;
using System.Linq;
using FCore.pelleria;
using FCore.objects;

internal sealed class WorkPlanePanel : PersistentControl
{
    private LabelControl titleLabel;
    private IFrameSettings settingsFrame;
    private INamedColorItem firstColorItem;
    private INamedColorItem secondColorItem;
    private IEnumSetting<PlaneDirection> planeDirection;
    private IFloatSettings customX;
    private IFloatSettings customY;
    private IFloatSettings customZ;
    private CheckBoxInput repairPartsBox;
    private CutPlaneMode planeTool;

    public WorkPlanePanel(IToolItem parent) : base(parent, AppHost.ltq)
    {
        InitializeUI();
        // planeTool is assigned only when the active mode is CutPlaneMode.
        if (SceneState.IsToolOfType(typeof(CutPlaneMode)))
        {
            planeTool = (CutPlaneMode) SceneState.activeMode;
        }

        // An active object takes priority over the edit selection; the plane is attached to the
        // single object with no point and the normal from the current option.
        if (SceneState.CountActiveObjects() == 1)
        {
            planeTool.SetPlane(SceneState.GetActiveObjects().First(), default(Vector33?), GetPlaneNormal());
        }
        else if (SceneState.CountSelectionSize() == 1)
        {
            planeTool.SetPlane(SceneState.GetSelectionForEdit().First(), default(Vector33?), GetPlaneNormal());
        }

        MessageBus.GetInstance().Subscribe<SliceInfo>(new Action<SliceInfo>(OnSliceInfo), GetInstanceId());

        RefreshView();
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();

        titleLabel = AppStartup.Controls.CreateGroup(GetCaption(), null);
        settingsFrame = AppStartup.Controls.CreateRuleSet(null);
        // Y and X sliders start at 0 and Z at 1, all over -1 to 1 in steps of 0.1.
        planeDirection = AppStartup.Controls.CreateEnumRadioGroup<PlaneDirection>(nameof(planeDirection), null);
        customX = AppStartup.Controls.CreateSlider(nameof(customX), 0f, -1f, 1f, 0.1f);
        customY = AppStartup.Controls.CreateSlider(nameof(customY), 0f, -1f, 1f, 0.1f);
        customZ = AppStartup.Controls.CreateSlider(nameof(customZ), 1f, -1f, 1f, 0.1f);
        repairPartsBox = AppStartup.Controls.CreateCheckBox(nameof(repairPartsBox), nameof(repairPartsBox), false);
        settingsFrame.SetValues(new float[]{100f});
        settingsFrame.ApplyValues(new object[]{planeDirection});
        settingsFrame.ApplyValues(new object[]{customX});
        settingsFrame.ApplyValues(new object[]{customY});
        settingsFrame.ApplyValues(new object[]{customZ});
        settingsFrame.ApplyValues(new object[]{repairPartsBox});
        titleLabel.SetGroupContent(settingsFrame);

        Owner.AddItems(new IPersistable[]{titleLabel, tableLayout});
    }

    /// <summary>
    /// Handlers are attached after the base layout runs; the sliders use AddChanged and the
    /// direction group uses AddStarted.
    /// </summary>
    protected override void OnInitializeLayout()
    {
        base.OnInitializeLayout();
        customX.AddChanged(new EventHandler(OnPlaneChanged));
        customY.AddChanged(new EventHandler(OnPlaneChanged));
        customZ.AddChanged(new EventHandler(OnPlaneChanged));
        planeDirection.AddStarted(new EventHandler(OnPlaneChanged));
    }

    private void OnPlaneChanged(object sender, EventArgs e)
    {
        // UpdateControls sets isCollapsed, so control changes made while refreshing neither move
        // the plane nor start another refresh.
        if (isCollapsed)
        {
            return;
        }

        // The plane is moved with no new point, only the recomputed normal, then the view is
        // refreshed to enable or disable the custom sliders.
        planeTool.MovePlane(default(Vector33?), GetPlaneNormal());
        RefreshView();
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        // The plane tool holds the model and the cutting plane.
        if (planeTool == null || planeTool.GetModel() == null)
        {
            return;
        }

        ObjectGroup group = planeTool.GetModel();
        // Only a group with a mesh can be cut; this is checked before TrySelectItem, so other
        // groups leave the selection alone. The slicer works on a Mesh made from it.
        if (group.GetAllMeshes().FirstOrDefault() == null)
        {
            return;
        }

        // If the group cannot be selected, the method returns before any mode change.
        if (!SelectionHelper.TrySelectItem(group))
        {
            return;
        }

        // Only the first mesh is passed to the slicer; the others stay in the group.
        Mesh mesh = new Mesh(group.GetAllMeshes().First());
        SelectionHelper.SetModeThree();
        // The slicer gets the tool's plane point and normal and the repair flag.
        PageOverlay result = TriangleSlicer.SliceTriangles(group, planeTool.GetPlanePoint(), planeTool.GetPlaneNormal(), mesh,
            repairPartsBox.IsBoxChecked());
        // isActive marks a failed slice: its label is shown, nothing is registered and the plane
        // is not reset, but mode one and the OptionFlags message still follow.
        if (result.isActive)
        {
            AppStartup.GetErrorLogger().ShowError(result.label);
        }
        else
        {
            // The StlListCommand for the source group is added before the parts, so it runs first
            // within the step.
            CompositeGroup commands = new CompositeGroup();
            commands.AddChild(new StlListCommand(group));
            // Parts are named after the group's label, a fixed suffix and a counter from 1, so
            // three parts end in 1, 2 and 3.
            int index = 1;
            foreach (Mesh part in result.sources)
            {
                if (repairPartsBox.IsBoxChecked())
                {
                    ProcessingReport report = PathSolver.Solve(part);
                    // A failed repair shows its message but still registers the unrepaired part; a
                    // success registers report.Secondary instead.
                    if (report.Failed)
                    {
                        AppStartup.GetErrorLogger().ShowError(report.Message);
                        ObjectGroup rawPart = new ObjectGroup(group.Label + EncodedStringTable.LookupString(-2032513257) + index.ToString(), part);
                        commands.AddChild(new ModelRegistrar(rawPart));
                    }
                    else
                    {
                        ObjectGroup repairedPart = new ObjectGroup(group.Label + EncodedStringTable.LookupString(-2032513257) + index.ToString(), report.Secondary);
                        commands.AddChild(new ModelRegistrar(repairedPart));
                    }
                }
                else
                {
                    ObjectGroup plainPart = new ObjectGroup(group.Label + EncodedStringTable.LookupString(-2032513257) + index.ToString(), part);
                    commands.AddChild(new ModelRegistrar(plainPart));
                }

                index++;
            }

            if (commands.HasChildren())
            {
                SceneState.undoHistory.RunStep(commands, false);
            }

            // ResetPlane is called only after a successful cut.
            planeTool.ResetPlane();
        }

        SelectionHelper.SetModeOne();
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    }

    private void OnChanged(ChangedMessage2 message)
    {
        RefreshView();
    }

    protected override void RefreshView()
    {
        SelectionHelper.InvokeOnUiThread(new Action(UpdateControls));
    }

    private Vector33 GetPlaneNormal()
    {
        // The default is X; Z, Y and Custom each replace it.
        PlaneDirection direction = planeDirection.GetOption();
        Vector33 normal = Vector33.UnitX;
        if (direction == PlaneDirection.Z)
        {
            normal = Vector33.UnitZ;
        }

        if (direction == PlaneDirection.Y)
        {
            normal = Vector33.UnitY;
        }

        if (direction == PlaneDirection.Custom)
        {
            // Slider values (1, 0, 1) normalize to about (0.707, 0, 0.707).
            normal = new Vector33(customX.GetWidth(), customY.GetWidth(), customZ.GetWidth()).Normalized();
        }

        return normal;
    }

    public override void Dispose()
    {
        base.Dispose();
        // After base disposal, default OptionFlags are published.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }

    protected override void SetSecondaryEnabled(bool a)
    {
        base.SetSecondaryEnabled(a);
        // The title label follows the same enabled state as the base controls.
        titleLabel.SetActive(a);
    }

    private void OnSliceInfo(SliceInfo message)
    {
        RefreshView();
    }

    /// <summary>
    /// Runs through InvokeOnUiThread. The custom fields are enabled only for Custom, and the panel
    /// only while the plane tool has a model.
    /// </summary>
    private void UpdateControls()
    {
        // The flag stays set until the end, so OnPlaneChanged ignores any events raised by
        // SetActive or SetSecondaryEnabled.
        isCollapsed = true;
        customX.SetActive(planeDirection.GetOption() == PlaneDirection.Custom);
        customY.SetActive(planeDirection.GetOption() == PlaneDirection.Custom);
        customZ.SetActive(planeDirection.GetOption() == PlaneDirection.Custom);
        if (planeTool != null && planeTool.GetModel() != null)
        {
            SetSecondaryEnabled(true);
        }
        else
        {
            SetSecondaryEnabled(false);
        }

        isCollapsed = false;
    }
}
