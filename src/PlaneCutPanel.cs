using System;
using System.Linq;
using FCore.pelleria;

/// <summary>
/// The plane cut panel (the AppHost layer's twin of WorkPlanePanel): the placement tool's plane
/// goes through the clicked point of a part (its centre until one is clicked) in the chosen
/// direction, and apply (or the tool's start action) cuts the part into numbered parts, each
/// optionally with its planar holes closed, as one undo step.
/// </summary>
internal sealed class PlaneCutPanel : SettingsPanelBase
{
    private INamedItem container;
    private IDisplaySettings displaySettings;
    private IChoiceSetting<PlaneDirection> planeDirection;
    private IFloatItem customX;
    private IFloatItem customY;
    private IFloatItem customZ;
    private IImageToggle closeHolesToggle;
    private PlacementTool placementTool;

    public PlaneCutPanel(ISceneNode node) : base(node, CommandRegistry.MeshCommand9)
    {
        LoadSettings();
        // placementTool is assigned only when the active tool is a PlacementTool.
        if (AppSettings.IsToolOfType(typeof(PlacementTool)))
        {
            placementTool = (PlacementTool)AppSettings.activeTool;
        }
        // Exactly one regular model takes precedence; otherwise exactly one display model is used.
        if (AppSettings.CountRegularModels() == 1)
        {
            placementTool.SetModel(AppSettings.GetRegularModels().First(), null);
        }
        else if (AppSettings.CountDisplayModels() == 1)
        {
            placementTool.SetModel(AppSettings.GetDisplayModels().First(), null);
        }
        placementTool.UpdatePlane(null, GetPlaneNormal());
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnDocumentLoaded, GetInstanceId());
        RefreshPanel();
    }

    protected override void BuildControls()
    {
        BuildFullLayout();
        container = AppHost.ControlToolkit.CreateContainer(GetName(), null);
        displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        planeDirection = AppHost.ControlToolkit.CreateEnumRadioGroup<PlaneDirection>(nameof(planeDirection), null);
        customX = AppHost.ControlToolkit.CreateUnitInput(nameof(customX), 0f, -1f, 1f, 0.1f);
        customY = AppHost.ControlToolkit.CreateUnitInput(nameof(customY), 0f, -1f, 1f, 0.1f);
        customZ = AppHost.ControlToolkit.CreateUnitInput(nameof(customZ), 1f, -1f, 1f, 0.1f);
        closeHolesToggle = AppHost.ControlToolkit.CreateTextItem(nameof(closeHolesToggle), nameof(closeHolesToggle), false);
        displaySettings.SetPalette(new float[] { 100f });
        displaySettings.SetOptions(new object[] { planeDirection });
        displaySettings.SetOptions(new object[] { customX });
        displaySettings.SetOptions(new object[] { customY });
        displaySettings.SetOptions(new object[] { customZ });
        displaySettings.SetOptions(new object[] { closeHolesToggle });
        container.AddChild(displaySettings);
        RootNode.AddChildren(new IPropertyBag[] { container, ControlRow });
    }

    protected override void OnLoaded()
    {
        customX.AddScaleChangedHandler(OnPlaneChanged);
        customY.AddScaleChangedHandler(OnPlaneChanged);
        customZ.AddScaleChangedHandler(OnPlaneChanged);
        planeDirection.AddChangedHandler(OnPlaneChanged);
    }

    /// <summary>The placement tool's start action.</summary>
    public void Activate() => Release();

    private void OnPlaneChanged(object sender, EventArgs e)
    {
        // Changes raised while the refresh sets the controls are ignored.
        if (IsFillingControls)
        {
            return;
        }
        placementTool.UpdatePlane(null, GetPlaneNormal());
        RefreshPanel();
    }

    /// <summary>A click on a part puts the plane through the clicked point.</summary>
    private void OnDocumentLoaded(DocumentLoadedArgs e)
    {
        placementTool.SetModel(e.Model, e.HitPoint);
        RefreshPanel();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        if (placementTool == null || placementTool.GetModel() == null)
        {
            return;
        }
        RenderContext model = placementTool.GetModel();
        // Only a part with a face mesh can be cut; this is checked before the support check.
        if (!(model.GetMeshList().FirstOrDefault() is FaceMesh mesh) || !Profiler.ClearSupports(model))
        {
            return;
        }
        Profiler.Begin();
        PlaneCutResult result = TriangleSlicer2.SliceTriangles(model, placementTool.GetPlanePoint(), placementTool.GetPlaneNormal(), mesh, closeHolesToggle.IsChecked());
        // The part goes out and the parts, numbered from 1, come in, all in one undo step.
        SupportBatch batch = new SupportBatch();
        batch.Add(new FStlRegistration(model));
        int index = 1;
        foreach (FaceMesh part in result.modelItems)
        {
            FaceMesh piece = part;
            if (closeHolesToggle.IsChecked())
            {
                FillResult fillResult = MeshSplitter.Split(part);
                // A failed fill still adds the part unfilled, so no part is dropped.
                if (fillResult.Failed)
                {
                    AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(fillResult.ErrorMessage);
                }
                else
                {
                    piece = fillResult.Result;
                }
            }
            batch.Add(new StlItemHolder(new RenderContext(model.ModelName + ResourceStrings.GetString(1582503020) + index.ToString(), piece)));
            index++;
        }
        AppSettings.UndoStack.AddStep(batch, false);
        placementTool.Reset();
        Profiler.End();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
    }

    /// <summary>The custom fields are enabled only for Custom, apply only while the tool has a part.</summary>
    protected override void RefreshPanel()
    {
        IsFillingControls = true;
        customX.IsEnabled(planeDirection.GetValue() == PlaneDirection.Custom);
        customY.IsEnabled(planeDirection.GetValue() == PlaneDirection.Custom);
        customZ.IsEnabled(planeDirection.GetValue() == PlaneDirection.Custom);
        SetSecondaryControlEnabled(placementTool != null && placementTool.GetModel() != null);
        IsFillingControls = false;
    }

    private Vector3 GetPlaneNormal() => PlaneSelectionPanel.GetPlaneNormal(planeDirection, customX, customY, customZ);

    public override void Dispose()
    {
        base.Dispose();
        EventBus.Instance().Register(new ChangedMessage());
    }

    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        base.SetSecondaryControlEnabled(enabled);
        container.IsActive(enabled);
    }
}
