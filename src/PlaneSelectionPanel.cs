/*
 * Lets the user pick supports, previews them mirrored across a plane, and on confirm adds mirrored
 * copies through the undo stack, optionally snapping their contact nodes onto the model. Event-bus
 * handlers and control handlers change the selection list or the plane, then call UpdateView,
 * which redraws through UpdatePreview. snapCache is shared by the preview and the apply step: it
 * maps a mirrored contact position to its closest model point. It is cleared whenever the plane,
 * the snap toggle, an edit or the selection lifecycle could make those points stale. IsUpdating,
 * set during UpdatePreview, keeps control handlers from reacting to the panel's own updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Mirrors the selected supports across the placement tool's plane (through the part's centre in the
/// chosen direction). UpdatePreview draws the mirrored result and OnSecondaryChanged applies it.
/// </summary>
internal sealed class PlaneSelectionPanel : SettingsPanelBase
{
    private INamedItem titleItem;
    private IDisplaySettings displaySettings;
    private IColorItem firstColorItem;
    private IColorItem secondColorItem;
    private IChoiceSetting<PlaneDirection> planeDirectionSetting;
    private IFloatItem normalXItem;
    private IFloatItem normalYItem;
    private IFloatItem normalZItem;
    private IColorItem thirdColorItem;
    private IToggleItem selectionCountItem;
    private IImageToggle toolToggle;
    private IImageToggle snapToModelToggle;
    private PlacementTool placementTool;
    public List<ChildItem> selectedItems = new List<ChildItem>();
    /// <summary>
    /// Keyed by a contact position after mirroring, valued by the closest point on the model's
    /// first child; filled only by UpdatePreview.
    /// </summary>
    private Dictionary<Vector3, Vector3> snapCache = new Dictionary<Vector3, Vector3>();

    public PlaneSelectionPanel(ISceneNode node) : base(node, CommandRegistry.SupportTool13)
    {
        LoadSettings();
        // All four subscriptions are tied to this panel's instance id.
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnDocumentLoaded, GetInstanceId());
        EventBus.Instance().Subscribe<PointPickedEvent>(OnPointPicked, GetInstanceId());
        EventBus.Instance().Subscribe<EditStartEvent>(OnEditStarted, GetInstanceId());
        EventBus.Instance().Subscribe<ItemsEvent>(OnItemsPicked, GetInstanceId());
        // Only a PlacementTool is taken over; its preview follows toolToggle from the start.
        if (AppSettings.IsToolOfType(typeof(PlacementTool)))
        {
            placementTool = (PlacementTool)AppSettings.activeTool;
            placementTool.SetPreviewEnabled(toolToggle.IsChecked());
            placementTool.SetActive(true);
        }
        // A single regular model takes precedence; a single display model is used only when no
        // lone regular model exists.
        if (AppSettings.CountRegularModels() == 1)
        {
            placementTool.SetModel(AppSettings.GetRegularModels().First(), null);
        }
        else if (AppSettings.CountDisplayModels() == 1)
        {
            placementTool.SetModel(AppSettings.GetDisplayModels().First(), null);
        }
        // The plane takes the direction the panel shows.
        placementTool.UpdatePlane(null, GetPlaneNormal());
        UpdateView();
    }

    protected override void BuildControls()
    {
        // The normal inputs start at (0, 0, 1) and each is limited to -1..1 in steps of 0.1.
        BuildFullLayout();
        titleItem = AppHost.ControlToolkit.CreateContainer(GetName(), null);
        displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        planeDirectionSetting = AppHost.ControlToolkit.CreateEnumRadioGroup<PlaneDirection>(nameof(planeDirectionSetting), null);
        normalXItem = AppHost.ControlToolkit.CreateUnitInput(nameof(normalXItem), 0f, -1f, 1f, 0.1f);
        normalYItem = AppHost.ControlToolkit.CreateUnitInput(nameof(normalYItem), 0f, -1f, 1f, 0.1f);
        normalZItem = AppHost.ControlToolkit.CreateUnitInput(nameof(normalZItem), 1f, -1f, 1f, 0.1f);
        selectionCountItem = AppHost.ControlToolkit.CreateKeyValue(nameof(selectionCountItem));
        toolToggle = AppHost.ControlToolkit.CreateTextItem(nameof(toolToggle), nameof(toolToggle), true);
        snapToModelToggle = AppHost.ControlToolkit.CreateTextItem(nameof(snapToModelToggle), nameof(snapToModelToggle), true);
        displaySettings.SetPalette(new float[] { 100f });
        // Each control goes to displaySettings in its own SetOptions call, in the order listed.
        foreach (object item in new object[] { planeDirectionSetting, normalXItem, normalYItem, normalZItem, selectionCountItem, toolToggle, snapToModelToggle })
            displaySettings.SetOptions(new object[] { item });
        titleItem.AddChild(displaySettings);
        RootNode.AddChildren(new IPropertyBag[] { titleItem, ControlRow });
    }

    protected override void OnLoaded()
    {
        base.OnLoaded();
        // Handlers are attached after base.OnLoaded, so values set while building the controls do
        // not trigger a plane update.
        normalXItem.AddScaleChangedHandler(OnPlaneSettingChanged);
        normalYItem.AddScaleChangedHandler(OnPlaneSettingChanged);
        normalZItem.AddScaleChangedHandler(OnPlaneSettingChanged);
        planeDirectionSetting.AddChangedHandler(OnPlaneSettingChanged);
        snapToModelToggle.AddLoadedHandler(OnSnapToggleChanged);
        toolToggle.AddLoadedHandler(OnToolToggleChanged);
    }

    private void OnToolToggleChanged(object sender, EventArgs e)
    {
        // The tool is null when the panel opened under a different tool, so there is nothing to
        // toggle.
        if (placementTool == null)
        {
            return;
        }
        placementTool.SetPreviewEnabled(toolToggle.IsChecked());
    }

    private void OnSnapToggleChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
        {
            return;
        }
        // Cached snap targets are dropped so the preview recomputes them for the new toggle state.
        snapCache.Clear();
        UpdateView();
    }

    private void OnEditStarted(EditStartEvent e)
    {
        // An edit elsewhere can move the model or supports, so cached closest points may no longer
        // hold.
        snapCache.Clear();
        UpdateView();
    }

    private void OnPlaneSettingChanged(object sender, EventArgs e)
    {
        // UpdatePreview changes enabled states while IsUpdating is true; this guard stops that
        // from looping back into a plane update.
        if (IsUpdating)
        {
            return;
        }
        // The cache is keyed by mirrored positions, which change with the plane, so it must be
        // emptied before the plane moves.
        snapCache.Clear();
        placementTool.UpdatePlane(null, GetPlaneNormal());
        UpdateView();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        if (placementTool == null || placementTool.GetModel() == null)
        {
            return;
        }
        if (selectedItems.Count == 0)
        {
            return;
        }
        // The same reflection the preview uses, so the applied copies land where the ghosts were
        // drawn.
        Matrix4 mirror = MatrixFactory.ReflectAcrossPlane(placementTool.GetPlanePoint(), placementTool.GetPlaneNormal());
        Profiler.Start();
        SupportBatch batch = new SupportBatch();
        foreach (ChildItem item in selectedItems)
        {
            // The original item is left as is. The mirrored copy goes in through a command, so the
            // change passes through the undo stack. Only a beam support has contacts to snap.
            ChildItem copy = item.CreateCopy();
            copy.ApplyLocalForce(mirror);
            // Non-beam copies yield an empty node list and are added unchanged.
            foreach (BeamNode node in (copy as Bendable)?.Nodes() ?? new List<BeamNode>())
            {
                if (snapToModelToggle.IsChecked())
                {
                    if (node.GetKind() == SegmentKind.TopContact || node.GetKind() == SegmentKind.BottomContact)
                    {
                        Vector3 target;
                        // A target already found by the preview is reused; otherwise it is
                        // computed here but not cached.
                        if (snapCache.ContainsKey(node.GetPosition()))
                        {
                            target = snapCache[node.GetPosition()];
                        }
                        else
                        {
                            target = item.GetModel().GetChildren().First().FindClosestPoint(node.GetPosition());
                        }
                        // The node is moved by the difference, e.g. position (2, 0, 5) and target
                        // (2, 0, 4.6) gives a move of (0, 0, -0.4).
                        node.Move(target - node.GetPosition(), Guid.Empty, false);
                    }
                }
            }
            ModelCommand command = new ModelCommand(item.GetModel(), copy);
            batch.Add(command);
        }
        // All copies go in as one batch, so a single undo removes the whole mirror operation.
        AppSettings.UndoStack.Execute(batch, false);
        // After applying, the tool, selection and cache are reset so the next preview starts
        // empty.
        placementTool.Reset();
        ClearSelection();
        snapCache.Clear();
        AppSettings.ViewOptions.Invalidate();
        Profiler.Stop();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
    }

    protected override void UpdateView()
    {
        Profiler.Run(UpdatePreview);
    }

    private void OnDocumentLoaded(DocumentLoadedArgs e)
    {
        // Deselecting everything and then reselecting only the listed items restores the panel's
        // highlight after a load.
        CommandRegistry.DeselectAll.Execute(EventArgs.Empty);
        foreach (ChildItem item in selectedItems)
        {
            item.Select(0u);
        }
        UpdateView();
    }

    private void OnPointPicked(PointPickedEvent e)
    {
        // Anything other than a ChildItem is rejected with a message and leaves the selection as
        // it was.
        if (!(e.owner is ChildItem item))
        {
            AppHost.Notifications().ShowMessage(ResourceStrings2.NotASupportMessage());
            return;
        }
        // Picking toggles membership: picking A, B, then A again leaves only B selected.
        if (selectedItems.Contains(item))
        {
            item.Deselect(0u);
            selectedItems.Remove(item);
        }
        else
        {
            selectedItems.Add(item);
        }
        // All remaining items are reselected after the change so their highlight stays on.
        foreach (ChildItem selected in selectedItems)
        {
            selected.Select(0u);
        }
        UpdateView();
    }

    private void OnItemsPicked(ItemsEvent e)
    {
        // Each item in the batch toggles on its own, so an item listed twice ends up in its
        // starting state.
        foreach (ChildItem child in e.Items)
        {
            if (!(child is ChildItem item))
            {
                continue;
            }
            if (selectedItems.Contains(item))
            {
                item.Deselect(0u);
                selectedItems.Remove(item);
            }
            else
            {
                selectedItems.Add(item);
            }
            foreach (ChildItem selected in selectedItems)
            {
                selected.Select(0u);
            }
        }
        UpdateView();
    }

    private Vector3 GetPlaneNormal() => GetPlaneNormal(planeDirectionSetting, normalXItem, normalYItem, normalZItem);

    /// <summary>The normal of the chosen direction; the plane cut panel (PlaneCutPanel) takes its plane's the same way.</summary>
    internal static Vector3 GetPlaneNormal(IChoiceSetting<PlaneDirection> planeDirectionSetting, IFloatItem normalXItem, IFloatItem normalYItem, IFloatItem normalZItem)
    {
        PlaneDirection direction = planeDirectionSetting.GetValue();
        Vector3 normal = Vector3.UnitX;
        if (direction == PlaneDirection.Z)
        {
            normal = Vector3.UnitZ;
        }
        if (direction == PlaneDirection.Y)
        {
            normal = Vector3.UnitY;
        }
        if (direction == PlaneDirection.Custom)
        {
            normal = new Vector3(normalXItem.Ratio(), normalYItem.Ratio(), normalZItem.Ratio()).Normalized();
        }
        return normal;
    }

    private void ClearSelection()
    {
        // Items are deselected before the list is cleared, so none stays highlighted without being
        // tracked.
        foreach (ChildItem item in selectedItems)
        {
            item.Deselect(0u);
        }
        selectedItems.Clear();
    }

    public override void Dispose()
    {
        base.Dispose();
        ClearSelection();
        snapCache.Clear();
        // The overlay is cleared here with true, where UpdatePreview passes false, so the ghosts
        // do not outlive the panel.
        AppHost.Current().Scene.ClearOverlay(true);
        EventBus.Instance().Register(new ChangedMessage());
    }

    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        base.SetSecondaryControlEnabled(enabled);
        // The title container is enabled and disabled together with the secondary control.
        titleItem.SetEnabled(enabled);
    }

    private void UpdatePreview()
    {
        // Handlers that check IsUpdating skip their work until this is reset at the end.
        IsUpdating = true;
        int count = selectedItems.Count;
        // The count is joined with two resource strings to form the label.
        selectionCountItem.SetText(count.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.ItemsSelectedSuffix());
        // The three normal inputs are editable only for the Custom direction.
        normalXItem.SetEnabled(planeDirectionSetting.GetValue() == PlaneDirection.Custom);
        normalYItem.SetEnabled(planeDirectionSetting.GetValue() == PlaneDirection.Custom);
        normalZItem.SetEnabled(planeDirectionSetting.GetValue() == PlaneDirection.Custom);
        // Previous ghosts are removed before any redraw, so a deselected item's ghost disappears.
        AppHost.Current().Scene.ClearOverlay(false);
        if (placementTool?.GetModel() != null && selectedItems.Count > 0)
        {
            ChecksStatusBinder.SetEnabled(true);
            StatusText.SetText(string.Empty);
            Matrix4 mirror = MatrixFactory.ReflectAcrossPlane(placementTool.GetPlanePoint(), placementTool.GetPlaneNormal());
            // The ghosts of beam supports (their connections and nodes).
            foreach (Bendable item in selectedItems.OfType<Bendable>())
            {
                foreach (Connection connection in item.Segments().Where(c => c.GetActive()))
                {
                    // Ghost meshes are drawn through the mirror matrix at 0.5, leaving the
                    // originals in place.
                    AppHost.Current().Scene.DrawMesh(connection.GetShape(), mirror, null, 0.5f);
                }
                foreach (BeamNode node in item.Nodes().Where(n => n.IsEnabled()))
                {
                    AppHost.Current().Scene.DrawMesh(node.GetShape(), mirror, null, 0.5f);
                    if (snapToModelToggle.IsChecked())
                    {
                        if (node.GetKind() == SegmentKind.TopContact || node.GetKind() == SegmentKind.BottomContact)
                        {
                            // The contact position is transformed by the mirror matrix before its
                            // closest model point is looked up, matching the key format that
                            // OnSecondaryChanged reads.
                            Vector3 mirrored = Vector3.Rotate(node.GetPosition(), mirror);
                            Vector3 snapped;
                            if (snapCache.ContainsKey(mirrored))
                            {
                                snapped = snapCache[mirrored];
                            }
                            else
                            {
                                snapped = item.GetModel().GetChildren().First().FindClosestPoint(mirrored);
                                snapCache.Add(mirrored, snapped);
                            }
                            // Each snap is shown as an orange-red line, width 5, from the mirrored
                            // contact to the point it will move to.
                            AppHost.Current().Scene.DrawLine(mirrored, snapped, SKColors.OrangeRed, 5f);
                        }
                    }
                }
            }
        }
        else
        {
            ChecksStatusBinder.SetEnabled(false);
            // A missing model is reported before an empty selection, so only one message shows.
            if (placementTool?.GetModel() == null)
            {
                StatusText.SetText(ResourceStrings2.NoPlaneSelectedMessage());
            }
            else if (selectedItems.Count == 0)
            {
                StatusText.SetText(ResourceStrings2.NoSupportsSelectedMessage());
            }
        }
        IsUpdating = false;
        EventBus.Instance().Register(new ChangedMessage());
    }
}
