/*
 * Shows a panel that counts nine kinds of mesh error across the current selection, one table row
 * per kind, with a button that toggles its highlight in the scene. The counts come from
 * RefreshView, which sums collections on every selected mesh and reruns whenever a ChangedMessage2
 * is published. Each toggle flips a SceneState flag and publishes OptionFlags so other listeners
 * can react. The save action runs a ProcessingTask2 on the selection as the active workspace, and
 * RefreshView does nothing until that workspace is cleared. Dispose switches every highlight flag
 * off again.
 */
using global::FCore.exceptions;
using global::FCore.pelleria;
using global::FCore.objects;
using global::OpenTK.Graphics.OpenGL4;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

#pragma warning disable
internal sealed class MeshErrorsPanel : ProgressPageBase
{
    /// <summary>
    /// Header label that wraps the error table once BuildLayout finishes.
    /// </summary>
    private LabelControl headerLabel;

    private IFrameSettings errorTable;

    /// <summary>
    /// Each option item shows one error count as its title; the GUID name only makes each item
    /// unique.
    /// </summary>
    private IOptionItem nakedEdgeItem;

    private IOptionItem planarHoleItem;

    private IOptionItem nonPlanarHoleItem;

    private IOptionItem nonManifoldEdgeItem;

    private IOptionItem intersectingFaceItem;

    private IOptionItem invertedNormalItem;

    private IOptionItem degenerateFaceItem;

    private IOptionItem duplicateFaceItem;

    private IOptionItem disjointPartItem;

    /// <summary>
    /// The subscription is keyed by this instance's id, and the last RefreshView call fills the
    /// counts right away instead of waiting for the first change message.
    /// </summary>
    public MeshErrorsPanel(IToolItem a) : base(a, LocalizedStrings.LocalizedText2032496431(), typeof(GaugeIcon))
    {
        InitializeUI();

        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(d =>
        {
            RefreshView();
        }), GetInstanceId());

        RefreshView();
    }

    protected override void BuildLayout()
    {
        InitializeControls(true);

        headerLabel = AppStartup.Controls.CreateLabel(LocalizedStrings.LocalizedText2032496431(), null);

        errorTable = AppStartup.Controls.CreateTable(null);

        // Titles start empty and are set to counts by RefreshView.
        nakedEdgeItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        nakedEdgeItem.SetTooltip(LocalizedStrings.LocalizedText175());

        planarHoleItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        planarHoleItem.SetTooltip(LocalizedStrings.LocalizedText0512());

        nonPlanarHoleItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        nonPlanarHoleItem.SetTooltip(LocalizedStrings.LocalizedText232());

        nonManifoldEdgeItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        nonManifoldEdgeItem.SetTooltip(LocalizedStrings.LocalizedText230());

        intersectingFaceItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        intersectingFaceItem.SetTooltip(LocalizedStrings.ResourceText220());

        invertedNormalItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        invertedNormalItem.SetTooltip(LocalizedStrings.ResourceText227());

        degenerateFaceItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        degenerateFaceItem.SetTooltip(LocalizedStrings.LocalizedText2032496070());

        duplicateFaceItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        duplicateFaceItem.SetTooltip(LocalizedStrings.LocalizedText2032497961());

        disjointPartItem = AppStartup.Controls.CreateOptionItem(Guid.NewGuid().ToString(), string.Empty);
        disjointPartItem.SetTooltip(LocalizedStrings.LocalizedText2032497383());

        // There are four configuration calls, one for each of the four cells that every
        // ApplyValues row below supplies.
        errorTable.ConfigureFloat(4, true, 30);
        errorTable.ConfigureFloat(4, false, 70);
        errorTable.ConfigureFloat(4, false, 30);
        errorTable.ConfigureFloat(4, true, 30);

        // Each row holds a decorative icon with no handler, a text label, the count item and a
        // toggle button whose tag is the MeshErrorType. OnToggleErrorDisplay reads that tag to
        // know which flag to flip, and the CircleDrawer icon is the one it shows for a hidden
        // highlight.
        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(ShapeSamples), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText174()),
            nakedEdgeItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.NakedEdge),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(HoleIcon), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText0502()),
            planarHoleItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.PlanarHole),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(HoleIcon), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText231()),
            nonPlanarHoleItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.NonPlanarHole),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(ArrowPaletteDemo), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText229()),
            nonManifoldEdgeItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.NonManifoldEdge),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(PolylineDrawing), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.ResourceText219()),
            intersectingFaceItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.IntersectingFace),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(TriangleMarkerGraphic), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.ResourceText226()),
            invertedNormalItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.InvertedNormal),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(TriangleDemoPainter), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText2032496084()),
            degenerateFaceItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.DegenerateFace),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(ShapeLayout), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText2032497974()),
            duplicateFaceItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.DuplicateFace),
        ]);

        errorTable.ApplyValues(
        [
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(DualPointIcon), null), null, null),
            AppStartup.Controls.CreateTextLabel(LocalizedStrings.LocalizedText2032497395()),
            disjointPartItem,
            AppStartup.Controls.CreateIconButton(16, 16, IconCache.GetIcon(typeof(CircleDrawer), null),this.OnToggleErrorDisplay, MeshErrorType.DisjointParts)
        ]);

        // The table goes inside the header label, so enabling or disabling the label covers the
        // whole table.
        headerLabel.SetContent(errorTable);

        // Both the header label and tableLayout are handed to Owner.
        Owner.AddItems(new IPersistable[] { headerLabel, tableLayout });
    }

    /// <summary>
    /// Handles every toggle button in the table. The sender's tag selects which SceneState flag to
    /// invert, and the new value of that flag decides the icon.
    /// </summary>
    private void OnToggleErrorDisplay(object a, EventArgs d)
    {
        // Both casts throw if the sender is not a ColorBrush or if its tag is not a MeshErrorType.
        ColorBrush button = (ColorBrush)a;

        MeshErrorType kind = (MeshErrorType)button.GetTag();

        bool shown = false;

        if (kind == MeshErrorType.NakedEdge)
        {
            SceneState.ShowNakedEdges = !SceneState.ShowNakedEdges;

            shown = SceneState.ShowNakedEdges;
        }

        else if (kind == MeshErrorType.PlanarHole)
        {
            SceneState.ShowPlanarHoles = !SceneState.ShowPlanarHoles;

            shown = SceneState.ShowPlanarHoles;
        }

        else if (kind == MeshErrorType.NonPlanarHole)
        {
            SceneState.ShowNonPlanarHoles = !SceneState.ShowNonPlanarHoles;

            shown = SceneState.ShowNonPlanarHoles;
        }

        else if (kind == MeshErrorType.NonManifoldEdge)
        {
            SceneState.ShowNonManifoldEdges = !SceneState.ShowNonManifoldEdges;

            shown = SceneState.ShowNonManifoldEdges;
        }

        else if (kind == MeshErrorType.IntersectingFace)
        {
            SceneState.ShowIntersectingFaces = !SceneState.ShowIntersectingFaces;

            shown = SceneState.ShowIntersectingFaces;
        }

        else if (kind == MeshErrorType.InvertedNormal)
        {
            SceneState.ShowInvertedNormals = !SceneState.ShowInvertedNormals;

            shown = SceneState.ShowInvertedNormals;
        }

        else if (kind == MeshErrorType.DegenerateFace)
        {
            SceneState.ShowDegenerateFaces = !SceneState.ShowDegenerateFaces;

            shown = SceneState.ShowDegenerateFaces;
        }

        else if (kind == MeshErrorType.DuplicateFace)
        {
            SceneState.ShowDuplicateFaces = !SceneState.ShowDuplicateFaces;

            shown = SceneState.ShowDuplicateFaces;
        }

        else if (kind == MeshErrorType.DisjointParts)
        {
            SceneState.ShowDisjointParts = !SceneState.ShowDisjointParts;

            shown = SceneState.ShowDisjointParts;
        }

        // For a tag that matches no branch, no flag changes and shown stays false, so the button
        // only falls back to the circle icon.
        if (shown)
        {
            button.SetIcon(IconCache.GetIcon(typeof(TargetIcon), null));
        }
        else
        {
            button.SetIcon(IconCache.GetIcon(typeof(CircleDrawer), null));
        }

        // The message carries no data; it only tells subscribers that a highlight flag changed.
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    /// <summary>
    /// When a task is already running, the request only refreshes the status display and starts
    /// nothing.
    /// </summary>
    protected override void OnSaveRequested(object a, EventArgs d)
    {
        if (!isBusy)
        {
            // The workspace must be set before Start2, because Start2 is reached through
            // GetActiveWorkspace. Its presence also keeps RefreshView from running while the task
            // is under way.
            SceneState.SetActiveWorkspace(new ProcessingTask2(ReportProgress, new ExportContext2(this.OnTaskCompleted), SceneState.GetSelectionForEdit()));

            BeginProgress();

            SceneState.GetActiveWorkspace().Start2(false);

            return;
        }

        RefreshStatus();
    }

    /// <summary>
    /// Callback that may run off the UI thread, so the log write and the end of progress are
    /// marshalled through InvokeOnUiThread. The log text goes to the active workspace before
    /// progress ends.
    /// </summary>
    private void OnTaskCompleted(bool a, string d)
    {
        Action action = new(() =>
        {
            SceneState.GetActiveWorkspace().WriteLog(d);

            this.FinishProgress(null);
        });

        SelectionHelper.InvokeOnUiThread(action);
    }

    /// <summary>
    /// Recomputes the nine counts from the current selection and writes them into the option items'
    /// titles.
    /// </summary>
    protected override void RefreshView()
    {
        // While SceneState holds an active workspace, such as the one OnSaveRequested sets, the
        // view is left as it is.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }

        // isCollapsed stays true for the whole update and is cleared at the end.
        isCollapsed = true;

        // The secondary action is available only when at least one object is selected.
        secondaryAction.SetActive(SceneState.CountSelectionSize() > 0);

        if (Owner.Enabled)
        {
            // Meshes from every selected object are flattened into one list, so the counts cover
            // the whole selection.
            List<MeshModel> meshes = [.. SceneState.GetSelectionForEdit().SelectMany(a => a.GetMeshes())];

            int selectedEdges = 0;
            int contourLoops = 0;
            int closedContours = 0;

            int foldEdges = 0;
            int facePairs = 0;
            int flaggedFaces = 0;
            int highlightedTriangles = 0;
            int highlightedFaces = 0;
            int activeIndices = 0;

            // A null collection adds nothing, so a mesh not yet analysed still counts as zero. For
            // example, meshes with 3 selected edges and null SelectedEdges give a total of 3.
            foreach (MeshModel d in meshes)
            {
                if (d.SelectedEdges != null)
                {
                    selectedEdges += d.SelectedEdges.Count;
                }
                if (d.ContourLoops != null)
                {
                    contourLoops += d.ContourLoops.Count;
                }
                if (d.ClosedContours != null)
                {
                    closedContours += d.ClosedContours.Count;
                }

                if (d.FoldEdges != null)
                {
                    foldEdges += d.FoldEdges.Count;
                }
                if (d.FacePairs != null)
                {
                    facePairs += d.FacePairs.Count;
                }
                if (d.FlaggedFaces != null)
                {
                    flaggedFaces += d.FlaggedFaces.Count;
                }
                if (d.HighlightedTriangles != null)
                {
                    highlightedTriangles += d.HighlightedTriangles.Count;
                }
                if (d.HighlightedFaces != null)
                {
                    highlightedFaces += d.HighlightedFaces.Count;
                }
                // Unlike the other rows, this one adds the index value itself rather than a
                // collection size. Values 2 and null give a total of 2.
                if (d.ActiveIndex.HasValue)
                {
                    activeIndices += d.ActiveIndex.Value;
                }
            }

            // Rows are mapped in table order: edges, two kinds of contours, fold edges, face
            // pairs, flagged faces, highlighted triangles, highlighted faces, then the index sum.
            // When Owner is disabled, the titles keep their previous values.
            nakedEdgeItem.SetTitle(selectedEdges.ToString());
            planarHoleItem.SetTitle(contourLoops.ToString());
            nonPlanarHoleItem.SetTitle(closedContours.ToString());
            nonManifoldEdgeItem.SetTitle(foldEdges.ToString());
            intersectingFaceItem.SetTitle(facePairs.ToString());
            invertedNormalItem.SetTitle(flaggedFaces.ToString());
            degenerateFaceItem.SetTitle(highlightedTriangles.ToString());
            duplicateFaceItem.SetTitle(highlightedFaces.ToString());
            disjointPartItem.SetTitle(activeIndices.ToString());
        }

        isCollapsed = false;
    }

    /// <summary>
    /// After the base teardown, all nine highlight flags are reset, so no overlay this panel turned
    /// on stays visible once the panel is gone.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        SceneState.ShowNakedEdges = false;
        SceneState.ShowPlanarHoles = false;
        SceneState.ShowNonManifoldEdges = false;
        SceneState.ShowIntersectingFaces = false;
        SceneState.ShowInvertedNormals = false;
        SceneState.ShowDegenerateFaces = false;
        SceneState.ShowDuplicateFaces = false;
        SceneState.ShowDisjointParts = false;
        SceneState.ShowNonPlanarHoles = false;
    }

    /// <summary>
    /// The header label, and with it the error table, follows the same enabled state as the base
    /// controls.
    /// </summary>
    protected override void SetControlsEnabled(bool a)
    {
        base.SetControlsEnabled(a);

        headerLabel.SetActive(a);
    }

    /// <summary>
    /// Passes the message straight to EndProgress; OnTaskCompleted calls it with null.
    /// </summary>
    private void FinishProgress(string a)
    {
        base.EndProgress(a);
    }
}
