using System;
using System.Linq;
using FCore.pelleria;
using FCore.objects;

/// <summary>
/// The plane editor of the mirror supports tool (the scene layer's twin of PlaneSelectionPanel): the
/// plane goes through the part's centre in the chosen direction, and the secondary action (run on
/// Enter) adds mirrored copies of the part's selected supports across it, tips snapped onto the part,
/// as one undo step.
/// </summary>
internal sealed class MirrorSupportsPlanePanel : PersistentControl
{
    private LabelControl titleLabel;
    private IFrameSettings settingsFrame;
    private IEnumSetting<PlaneDirection> planeDirection;
    private CutPlaneMode planeTool;

    public MirrorSupportsPlanePanel(IToolItem parent) : base(parent, AppHost.FindCommand(nameof(MirrorSupportsCommand)))
    {
        InitializeUI();
        // planeTool is assigned only when the active mode is CutPlaneMode.
        if (SceneState.IsToolOfType(typeof(CutPlaneMode)))
        {
            planeTool = (CutPlaneMode) SceneState.activeMode;
        }

        // Exactly one active object takes precedence; otherwise exactly one selected item is used.
        if (SceneState.CountActiveObjects() == 1)
        {
            planeTool.SetPlane(SceneState.GetActiveObjects().First(), default(Vector33?), GetPlaneNormal());
        }
        else if (SceneState.CountSelectionSize() == 1)
        {
            planeTool.SetPlane(SceneState.GetSelectionForEdit().First(), default(Vector33?), GetPlaneNormal());
        }

        RefreshView();
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();

        titleLabel = AppStartup.Controls.CreateGroup(GetCaption(), null);
        settingsFrame = AppStartup.Controls.CreateRuleSet(null);
        planeDirection = AppStartup.Controls.CreateEnumRadioGroup<PlaneDirection>(nameof(planeDirection), null);
        settingsFrame.SetValues(new float[]{100f});
        settingsFrame.ApplyValues(new object[]{planeDirection});
        titleLabel.SetGroupContent(settingsFrame);

        Owner.AddItems(new IPersistable[]{titleLabel, tableLayout});
    }

    protected override void OnInitializeLayout()
    {
        base.OnInitializeLayout();
        planeDirection.AddStarted(new EventHandler(OnPlaneChanged));
    }

    private void OnPlaneChanged(object sender, EventArgs e)
    {
        planeTool.MovePlane(default(Vector33?), GetPlaneNormal());
        RefreshView();
    }

    /// <summary>
    /// The selected supports (the lattice's active nodes and beams, with the ends they reach) are
    /// copied through the mirror; the originals stay.
    /// </summary>
    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        if (planeTool == null || planeTool.GetModel() == null)
        {
            return;
        }

        SupportLattice lattice = planeTool.GetModel().FindAttachedObject(EdgeLayer.Default);
        if (lattice == null)
        {
            return;
        }

        Matrix42 mirror = MatrixFactory.MirrorMatrix(planeTool.GetPlanePoint(), planeTool.GetPlaneNormal());
        ExportBatch batch = new ExportBatch(lattice);
        lattice.SplitLattice(ref mirror, true, batch.Parts, batch.Supports, batch.Bases);
        if (batch.HasContent())
        {
            SceneState.undoHistory.Execute(batch, false);
        }

        // The selection is cleared, so a second Enter does not mirror the same supports again.
        lattice.Deselect(0u);
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    }

    protected override void RefreshView()
    {
        SelectionHelper.InvokeOnUiThread(new Action(UpdateControls));
    }

    private Vector33 GetPlaneNormal()
    {
        PlaneDirection direction = planeDirection.GetOption();
        // This normal is used for any direction other than Z or Y.
        Vector33 normal = Vector33.UnitX;
        if (direction == PlaneDirection.Z)
        {
            normal = Vector33.UnitZ;
        }

        if (direction == PlaneDirection.Y)
        {
            normal = Vector33.UnitY;
        }

        return normal;
    }

    /// <summary>The apply button is enabled only while the plane tool has a model.</summary>
    private void UpdateControls()
    {
        SetSecondaryEnabled(planeTool != null && planeTool.GetModel() != null);
    }
}
