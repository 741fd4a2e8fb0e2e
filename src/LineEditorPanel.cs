/*
 * Extends one object's first mesh down to z = 0. Selecting an object computes its contours, once
 * per object id, and shows a preview of the side walls without a cap. Saving rebuilds the walls
 * with a triangulated bottom cap, merges them into the mesh and runs the replacement through the
 * undo history. Objects are selected at construction from the active or selected objects, and
 * later from SliceInfo and StationRefreshEvent messages. The stl and stlIDSet fields are the
 * shared state and are cleared after each save; Dispose removes the preview and resets the scene
 * flags that the constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

#nullable disable

internal sealed class LineEditorPanel : PersistentControl
{
  /// <summary>
  /// The object being edited; it is null before any selection and after a save, and then a save
  /// request does nothing.
  /// </summary>
  private ObjectGroup stl;
  private LabelControl titleLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText2032478588(), null);
  private IFrameSettings frameSettings = AppStartup.notifier.CreateFrameSettings(null);
  private CheckBoxInput checkBox = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032651883), LocalizedStrings.LocalizedText2032484720(), true, string.Empty);
  private IOptionItem nameItem = AppStartup.notifier.CreateOptionItem(EncodedStringTable.LookupString(-2032611362), string.Empty);
  /// <summary>
  /// Ids of objects whose contours are already computed, so selecting the same object again skips
  /// ComputeContours.
  /// </summary>
  private HashSet<Guid> stlIDSet = new HashSet<Guid>();

  public LineEditorPanel(IToolItem item)
    : base(item, AppHost.BottomPanel)
  {
    this.InitializeUI();
    // Both scene flags stay set while the panel lives; Dispose turns them off.
    SceneState.AllowSubTitle = true;
    SceneState.FirstTitlePart = true;
    this.nameItem.SetTitle(string.Empty);
    MessageBus.GetInstance().Subscribe<SliceInfo>(new Action<SliceInfo>(this.OnSupportGenerationStarted), this.GetInstanceId());
    MessageBus.GetInstance().Subscribe<StationRefreshEvent>(new Action<StationRefreshEvent>(this.OnStationRefresh), this.GetInstanceId());
    // An object is preselected only when exactly one is active, or else exactly one is selected;
    // otherwise the panel waits for a message.
    if (SceneState.CountActiveObjects() == 1)
      this.SelectObject(SceneState.GetActiveObjects().First<ObjectGroup>());
    else if (SceneState.CountSelectionSize() == 1)
      this.SelectObject(SceneState.GetSelectionForEdit().First<ObjectGroup>());
    this.RefreshView();
  }

  protected override void BuildLayout()
  {
    this.BuildFullLayout();
    this.frameSettings.SetValues(new float[] { 100f });
    this.frameSettings.ApplyValues(new object[] { this.nameItem });
    this.frameSettings.ApplyValues(new object[] { this.checkBox });
    this.titleLabel.SetGroupContent(this.frameSettings);
    this.Owner.AddItems(new IPersistable[] { this.titleLabel, this.tableLayout });
  }

  protected override void OnInitializeLayout()
  {
  }

  private void OnSupportGenerationStarted(SliceInfo a)
  {
    AppHost.log.Refresh(EventArgs.Empty);
    AppHost.AdditionalPanel.EnableSubGui(new List<ObjectGroup>()
    {
      a.Style
    });
    this.SelectObject(a.Style);
    this.RefreshView();
  }

  private void OnStationRefresh(StationRefreshEvent a)
  {
    // FirstOrDefault yields null when nothing is active; SelectObject then only clears the preview
    // and keeps the previous stl.
    this.SelectObject(SceneState.GetActiveObjects().FirstOrDefault<ObjectGroup>());
    this.RefreshView();
  }

  protected override void OnSaveRequested(object send, EventArgs arg)
  {
    // Mode three brackets the mesh work, and mode one is restored on every exit, including both
    // early returns.
    SelectionHelper.SetModeThree();
    if (this.stl == null)
    {
      SelectionHelper.SetModeOne();
      return;
    }
    MeshModel first = this.stl.GetMeshes().First<MeshModel>();
    // The walls come from the contours computed at selection; with no contour edges the result is
    // null and the save ends here.
    MeshModel extrusion = this.BuildExtrusionToPlate(first, true);
    if (extrusion == null)
    {
      SelectionHelper.SetModeOne();
      return;
    }
    // The merged mesh keeps the original mesh's colour instead of the AliceBlue of the extrusion.
    MeshModel merged = MeshModel.Merge(new List<MeshModel>()
    {
      first,
      extrusion
    }, new SKColor?(first.GetColor()));
    ObjectEditCommand command = new ObjectEditCommand(this.stl, merged);
    SceneState.undoHistory.Execute(command, false);
    SelectionHelper.SetModeOne();
    // Resets the panel, so another save needs a fresh selection.
    this.stlIDSet.Clear();
    this.stl = null;
    this.nameItem.SetTitle(string.Empty);
    AppHost.log.Refresh();
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
  }

  protected override void RefreshView()
  {
    SelectionHelper.InvokeOnUiThread(new Action(this.ApplyRefresh));
  }

  private void SelectObject(ObjectGroup selected)
  {
    // The previous preview is cleared even when nothing is selected; Dispose also clears the extra overlay.
    AppStartup.GetMainWindow().SceneView.ClearPreviewLayers(false);
    if (selected == null)
      return;
    this.stl = selected;
    this.nameItem.SetTitle(selected.Name);
    SelectionHelper.SetModeThree();
    MeshModel mesh = selected.GetMeshes().First<MeshModel>();
    // HashSet.Add returns false for an id already present, so contours are computed only the first
    // time an object is selected after the last save.
    if (this.stlIDSet.Add(selected.Id))
      mesh.ComputeContours();
    SelectionHelper.SetModeOne();
    // No cap is built here, so the preview shows only the walls; without contour edges nothing is
    // added.
    MeshModel preview = this.BuildExtrusionToPlate(mesh, false);
    if (preview != null)
      AppStartup.GetMainWindow().SceneView.AddBannerMesh(preview, null, null, 0.5f);
  }

  private MeshModel BuildExtrusionToPlate(MeshModel mesh, bool withCap)
  {
    // Closed contours and contour loops are handled alike, with each edge becoming one wall.
    List<List<IndexPair>> loops = new List<List<IndexPair>>();
    if (mesh.ClosedContours != null)
      loops.AddRange(mesh.ClosedContours);
    if (mesh.ContourLoops != null)
      loops.AddRange(mesh.ContourLoops);
    List<Triangle6> triangles = new List<Triangle6>();
    List<List<Vector22>> outlines = new List<List<Vector22>>();
    foreach (List<IndexPair> loop in loops)
    {
      List<Vector22> outline = new List<Vector22>();
      foreach (IndexPair pair in loop)
      {
        Vector33 top1 = mesh.GetTransformedVertex(pair.First);
        Vector33 top2 = mesh.GetTransformedVertex(pair.Second);
        // Each edge becomes a quad split into two triangles; tops (0,0,5) and (1,0,5) give bottoms
        // (0,0,0) and (1,0,0).
        Vector33 bottom1 = new Vector33(top1.x, top1.y, 0f);
        Vector33 bottom2 = new Vector33(top2.x, top2.y, 0f);
        triangles.Add(new Triangle6(top2, top1, bottom1));
        triangles.Add(new Triangle6(bottom1, bottom2, top2));
        // Only each edge's first vertex, projected to 2D, goes into the cap outline.
        if (withCap)
          outline.Add(bottom1.ToVector2());
      }
      // Outlines are empty when withCap is false or a loop has no edges, and those are skipped.
      if (outline.Count > 0)
        outlines.Add(outline);
    }
    if (withCap)
    {
      // A failed triangulation is logged, and the walls are still returned without a cap.
      try
      {
        if (outlines.Count > 0)
          triangles.AddRange(MeshBuilder2.BuildTriangles(outlines, 0f, true, 5000f));
      }
      catch (Exception)
      {
        AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032498788());
      }
    }
    // Null means there were no contour edges at all, and both callers then do nothing more.
    if (triangles.Count == 0)
      return null;
    return new MeshModel(SKColors.AliceBlue, triangles);
  }

  public override void Dispose()
  {
    base.Dispose();
    AppStartup.GetMainWindow().SceneView.ClearPreviewLayers(true);
    // Undoes the constructor's scene flags and publishes default OptionFlags.
    SceneState.AllowSubTitle = false;
    SceneState.FirstTitlePart = false;
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
  }

  protected override void OnRenderViewChanged(bool a)
  {
    base.OnRenderViewChanged(a);
    this.titleLabel.SetActive(a);
  }

  private void ApplyRefresh()
  {
    this.isCollapsed = true;
    this.isCollapsed = false;
    // Publishes the same flags as a successful save.
    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
  }
}
