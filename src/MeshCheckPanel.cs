/*
 * Shows mesh-check totals for nine defect categories across every loaded mesh, and lets the user
 * start or cancel a check run and turn the display of each category on or off. BuildCheckItems
 * lays out one table row per category, and RefreshPanel writes the summed counts into each row's
 * value item. It skips the refresh while a run is stored in AppSettings. The toggle icons flip the
 * shared AppSettings display flags and send a ChangedMessage. Dispose turns those flags off again.
 */
using System;
using System.Linq;

internal sealed class MeshCheckPanel : IPresenter {
  /// <summary>
  /// Container that holds checksTable. OnEnabledChanged switches it on or off together with the
  /// panel.
  /// </summary>
  private INamedItem checksGroup;
  private IDisplaySettings checksTable;
  /// <summary>
  /// One value item per defect category. RefreshPanel overwrites their text with totals, and each
  /// holds a resource string set through Tag when it is created.
  /// </summary>
  private IToggleItem nakedEdgesItem, planarHolesItem, nonPlanarHolesItem, nonManifoldEdgesItem, intersectingFacesItem, invertedNormalsItem, degenerateFacesItem, duplicateFacesItem, disjointPartsItem;

  /// <summary>
  /// Settings are loaded before the change subscription is added and before the first RefreshPanel
  /// call, so the first counts are drawn with the loaded settings in place.
  /// </summary>
  public MeshCheckPanel(ISceneNode a) : base(a, ResourceStrings2.kzp(), typeof(MeshCheckSettings)) {
    LoadSettings();
    EventBus.Instance().AddSubscription<ChangedEventArgs>(OnChanged, GetSubscriberId());
    RefreshPanel();
  }

  /// <summary>
  /// The rows are built in a fixed category order: naked edges, planar holes, non-planar holes,
  /// non-manifold edges, intersecting faces, inverted normals, degenerate faces, duplicate faces,
  /// disjoint parts.
  /// </summary>
  protected override void BuildCheckItems() {
    LayOutControlRow(true);
    checksGroup = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.kzp(), null);
    checksTable = AppHost.ControlToolkit.CreateSelectableItem(null);
    // Each value item gets a fresh Guid string as its key and starts with empty text, so nothing
    // shows until RefreshPanel fills it.
    nakedEdgesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    nakedEdgesItem.Tag(ResourceStrings2.mas());
    planarHolesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    planarHolesItem.Tag(ResourceStrings2.mhv());
    nonPlanarHolesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    nonPlanarHolesItem.Tag(ResourceStrings2.mcl());
    nonManifoldEdgesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    nonManifoldEdgesItem.Tag(ResourceStrings2.mcj());
    intersectingFacesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    intersectingFacesItem.Tag(ResourceStrings2.lqf());
    invertedNormalsItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    invertedNormalsItem.Tag(ResourceStrings2.lqm());
    degenerateFacesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    degenerateFacesItem.Tag(ResourceStrings2.kyj());
    duplicateFacesItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    duplicateFacesItem.Tag(ResourceStrings2.lcb());
    disjointPartsItem = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
    disjointPartsItem.Tag(ResourceStrings2.lan());

    checksTable.ConfigureLight(4, true, 30F);
    checksTable.ConfigureLight(4, false, 70F);
    checksTable.ConfigureLight(4, false, 30F);
    checksTable.ConfigureLight(4, true, 30F);
    // Each row passes four entries: a category icon, a themed label, the category's value item,
    // and a 16x16 toggle picture. The toggle's data is the row's MeshDefect, and its click handler
    // is OnDefectToggleClicked, which reads that data to choose which flag to flip.
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(PathShapePainter), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mar()), nakedEdgesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.NakedEdge) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(HoleRow), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mhu()), planarHolesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.PlanarHole) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(HoleRow), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mck()), nonPlanarHolesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.NonPlanarHole) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(NonManifoldRow), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mci()), nonManifoldEdgesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.NonManifoldEdge) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(PolylineDrawing), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lqe()), intersectingFacesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.IntersectingFace) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(NormalRow), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lql()), invertedNormalsItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.InvertedNormal) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(DegenerateRow), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.kyi()), degenerateFacesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.DegenerateFace) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TwoTrianglesSample), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lca()), duplicateFacesItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.DuplicateFace) });
    checksTable.SetOptions(new object[] { AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(DisjointRow), null), null, null), AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lam()), disjointPartsItem, AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(TargetGlyph), null), new EventHandler(OnDefectToggleClicked), MeshDefect.DisjointParts) });
    // The table is added to the group first, and then the group and the control row are registered
    // together with BindingManager.
    checksGroup.AddChild(checksTable);
    BindingManager.AddChildren(new IPropertyBag[] { checksGroup, ControlRow });
  }

  /// <summary>
  /// The sender is cast to IImageStyle and its data to MeshDefect. A click from anything other than
  /// these toggle pictures would fail at the cast.
  /// </summary>
  private void OnDefectToggleClicked(object a, EventArgs d) {
    var q = (IImageStyle)a;
    var f = (MeshDefect)q.Data();
    // If the defect matches none of the branches, shown stays false. The icon is then reset to
    // TargetGlyph and a ChangedMessage is still sent.
    bool shown = false;
    if (f == MeshDefect.NakedEdge) { AppSettings.ShowNakedEdges = !AppSettings.ShowNakedEdges; shown = AppSettings.ShowNakedEdges; }
    else if (f == MeshDefect.PlanarHole) { AppSettings.ShowPlanarHoles = !AppSettings.ShowPlanarHoles; shown = AppSettings.ShowPlanarHoles; }
    else if (f == MeshDefect.NonPlanarHole) { AppSettings.ShowNonPlanarHoles = !AppSettings.ShowNonPlanarHoles; shown = AppSettings.ShowNonPlanarHoles; }
    else if (f == MeshDefect.NonManifoldEdge) { AppSettings.ShowNonManifoldEdges = !AppSettings.ShowNonManifoldEdges; shown = AppSettings.ShowNonManifoldEdges; }
    else if (f == MeshDefect.IntersectingFace) { AppSettings.ShowIntersectingFaces = !AppSettings.ShowIntersectingFaces; shown = AppSettings.ShowIntersectingFaces; }
    else if (f == MeshDefect.InvertedNormal) { AppSettings.ShowInvertedNormals = !AppSettings.ShowInvertedNormals; shown = AppSettings.ShowInvertedNormals; }
    else if (f == MeshDefect.DegenerateFace) { AppSettings.ShowDegenerateFaces = !AppSettings.ShowDegenerateFaces; shown = AppSettings.ShowDegenerateFaces; }
    else if (f == MeshDefect.DuplicateFace) { AppSettings.ShowDuplicateFaces = !AppSettings.ShowDuplicateFaces; shown = AppSettings.ShowDuplicateFaces; }
    else if (f == MeshDefect.DisjointParts) { AppSettings.ShowDisjointParts = !AppSettings.ShowDisjointParts; shown = AppSettings.ShowDisjointParts; }
    // The icon follows the new flag value, not the old one. Example: a flag that was false becomes
    // true, so the ArcGaugeDrawing icon appears. A second click sets it back to false and restores
    // TargetGlyph.
    if (shown) q.Image(TypeHelper.GetIcon(typeof(ArcGaugeDrawing), null));
    else q.Image(TypeHelper.GetIcon(typeof(TargetGlyph), null));
    // The message goes out after the flag has changed, so any listener reads the new value.
    EventBus.Instance().Send(new ChangedMessage());
  }

  /// <summary>
  /// The run object is stored in AppSettings before Launch is called. Any RefreshPanel call from
  /// that point on sees a non-null active view and returns at once.
  /// </summary>
  protected override void OnRunClicked(object a, EventArgs d) {
    // The same button starts or stops a run, depending on ggg. A new run receives the current mesh
    // set from AppSettings.GetDisplayModels(), a log callback and OnCheckFinished.
    if (!ggg) { AppSettings.SetActiveView(new CheckRequest(new LogCallback(ReportJobProgress), new NotifyHandler(OnCheckFinished), AppSettings.GetDisplayModels())); BeginJob(); AppSettings.GetActiveView().Launch(false); }
    else CancelJob();
  }

  /// <summary>
  /// The completion handler is wrapped in Profiler.RunOnUiThread, and the text result d is passed on, while
  /// the bool is not used here. The run is cleared before the finish step, whose refresh counts
  /// only while no run is set.
  /// </summary>
  private void OnCheckFinished(bool a, string d) { Profiler.RunOnUiThread(() => { AppSettings.GetActiveView().PublishCommands(d); AppSettings.SetActiveView(null); base.FinishJob(null); }); }

  /// <summary>
  /// This is the handler the constructor subscribed under GetSubscriberId. Every ChangedEventArgs
  /// delivered to it recomputes all nine totals.
  /// </summary>
  private void OnChanged(ChangedEventArgs a) { RefreshPanel(); }

  protected override void RefreshPanel() {
    // Counts are only refreshed when AppSettings.GetActiveView() returns null; while it returns an object
    // the previous counts stay on screen, and the run's completion path is what brings the panel
    // back here.
    if (AppSettings.GetActiveView() != null) return;
    // IsFillingControls stays true for the whole refresh, so code that watches the items can tell a
    // programmatic update from a user edit. It is reset at the end, and an exception thrown in
    // between would leave it set.
    IsFillingControls = true;
    // The status binder is activated only when at least one display model is loaded. With zero
    // models it is deactivated and, if enabled, all nine counts read 0.
    ChecksStatusBinder.IsActive(AppSettings.CountDisplayModels() > 0);
    // While BindingManager is disabled, the value items keep their earlier text. IsFillingControls
    // is still set and cleared around this block.
    if (BindingManager.Enabled) {
      // All meshes returned by AppSettings.GetDisplayModels() are flattened into one sequence, so each count
      // shown is a total across every loaded mesh, not a figure for one mesh.
      var p = AppSettings.GetDisplayModels().SelectMany(a => a.GetMeshList()).ToList();
      // The totals start at zero on every refresh, so each call replaces the previous figures
      // rather than adding to them.
      int nakedEdges = 0, planarHoles = 0, nonPlanarHoles = 0, nonManifoldEdges = 0, intersectingFaces = 0, invertedNormals = 0, degenerateFaces = 0, duplicateFaces = 0, disjointParts = 0;
      // A null list or a null part count is skipped and adds nothing. Example: mesh A has 3 naked
      // edges and DisjointPartCount 2, and mesh B has null NakedEdges and DisjointPartCount 1. The
      // totals are then 3 naked edges and 3 disjoint parts.
      foreach (var q in p) { if (q.NakedEdges != null) nakedEdges += q.NakedEdges.Count; if (q.PlanarHoles != null) planarHoles += q.PlanarHoles.Count; if (q.NonPlanarHoles != null) nonPlanarHoles += q.NonPlanarHoles.Count; if (q.NonManifoldEdges != null) nonManifoldEdges += q.NonManifoldEdges.Count; if (q.IntersectingFaces != null) intersectingFaces += q.IntersectingFaces.Count; if (q.InvertedNormals != null) invertedNormals += q.InvertedNormals.Count; if (q.DegenerateFaces != null) degenerateFaces += q.DegenerateFaces.Count; if (q.DuplicateFaces != null) duplicateFaces += q.DuplicateFaces.Count; if (q.DisjointPartCount != null) disjointParts += q.DisjointPartCount.Value; }
      // Each total is written with the default int ToString, so zero shows as "0" rather than
      // staying empty.
      nakedEdgesItem.SetDisplayedText(nakedEdges.ToString());
      planarHolesItem.SetDisplayedText(planarHoles.ToString());
      nonPlanarHolesItem.SetDisplayedText(nonPlanarHoles.ToString());
      nonManifoldEdgesItem.SetDisplayedText(nonManifoldEdges.ToString());
      intersectingFacesItem.SetDisplayedText(intersectingFaces.ToString());
      invertedNormalsItem.SetDisplayedText(invertedNormals.ToString());
      degenerateFacesItem.SetDisplayedText(degenerateFaces.ToString());
      duplicateFacesItem.SetDisplayedText(duplicateFaces.ToString());
      disjointPartsItem.SetDisplayedText(disjointParts.ToString());
    }
    // This is reached on both paths through the enabled check, so the flag is cleared whether or
    // not the counts were rewritten.
    IsFillingControls = false;
  }

  /// <summary>
  /// After base disposal, all nine flags that OnDefectToggleClicked can switch are set to false,
  /// including non-planar holes, which is set last.
  /// </summary>
  public override void Dispose() { base.Dispose(); AppSettings.ShowNakedEdges = false; AppSettings.ShowPlanarHoles = false; AppSettings.ShowNonManifoldEdges = false; AppSettings.ShowIntersectingFaces = false; AppSettings.ShowInvertedNormals = false; AppSettings.ShowDegenerateFaces = false; AppSettings.ShowDuplicateFaces = false; AppSettings.ShowDisjointParts = false; AppSettings.ShowNonPlanarHoles = false; }

  /// <summary>
  /// The base handler runs first. The same enabled value is then applied to checksGroup, so the
  /// table follows the panel's enabled state.
  /// </summary>
  protected override void OnEnabledChanged(bool a) { base.OnEnabledChanged(a); checksGroup.IsActive(a); }
}
