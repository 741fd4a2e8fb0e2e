/*
 * Previews and applies a mesh built from a model's gap chains and chain groups. The constructor
 * loads settings, turns on previewing and snapping, subscribes to document-loaded and edit-start
 * events, and loads a model if there is exactly one to choose. LoadModel stores the model in stl,
 * builds its edge loops once per model id, and shows a preview made of wall triangles only.
 * OnSecondaryChanged rebuilds the mesh with extra HatchBuilder triangles, merges it into the
 * model's first mesh through the undo stack, and then clears stl, the name and the id set. Dispose
 * turns previewing and snapping back off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DrawingPanel : SettingsPanelBase
{
    private RenderContext stl;

    private INamedItem messenger = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.lgj(), null);

    private IDisplaySettings displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);

    private IImageToggle imageToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582377799), ResourceStrings2.lhl(), true);

    private IToggleItem names = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582388938), string.Empty);

    /// <summary>
    /// Holds the ids of models whose edge loops have been built, so reloading the same model skips
    /// that work until the set is cleared after an apply.
    /// </summary>
    private HashSet<Guid> stlIDs = new HashSet<Guid>();

    public DrawingPanel(ISceneNode owner) : base(owner, CommandRegistry.ExtrudeHoles)
    {
        LoadSettings();
        AppSettings.IsPreviewing = true;
        AppSettings.IsSnapping = true;
        names.SetDisplayedText(string.Empty);
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnDocumentLoaded, GetInstanceId());
        EventBus.Instance().Subscribe<EditStartEvent>(OnEditStart, GetInstanceId());
        // Regular models take priority: with two regular models and one display model, the display
        // model is loaded, and with no single candidate, stl stays null.
        if (AppSettings.CountRegularModels() == 1)
        {
            LoadModel(AppSettings.GetRegularModels().First());
        }
        else if (AppSettings.CountDisplayModels() == 1)
        {
            LoadModel(AppSettings.GetDisplayModels().First());
        }

        RefreshPanel();
    }

    protected override void BuildControls()
    {
        BuildFullLayout();
        displaySettings.SetPalette(new float[] { 100f });
        displaySettings.SetOptions(new object[] { names });
        displaySettings.SetOptions(new object[] { imageToggle });
        messenger.AddChild(displaySettings);
        RootNode.AddChildren(new IPropertyBag[] { messenger, ControlRow });
    }

    protected override void OnLoaded()
    {
    }

    private void OnDocumentLoaded(DocumentLoadedArgs myEventArgs)
    {
        CommandRegistry.Deselect.PerformClick(EventArgs.Empty);
        // Clears selection masks for the incoming model before it becomes the panel's model.
        CommandRegistry.PartSelection.ClearSelectionMasks(new List<RenderContext>() { myEventArgs.Model });
        LoadModel(myEventArgs.Model);
        RefreshPanel();
    }

    private void OnEditStart(EditStartEvent myEventArgs)
    {
        // FirstOrDefault can give null, and LoadModel then returns early, leaving the previous stl
        // in place.
        LoadModel(AppSettings.GetRegularModels().FirstOrDefault());
        RefreshPanel();
    }

    /// <summary>
    /// Every exit calls Profiler.End, so it stays paired with the Begin above.
    /// </summary>
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        Profiler.Begin();
        if (stl == null)
        {
            Profiler.End();
            return;
        }

        // Only the first mesh of the model is read and merged.
        FaceMesh ctbPath = (FaceMesh)stl.GetMeshList().First();

        FaceMesh lineSet = BuildStitchMesh(ctbPath, true);
        if (lineSet == null)
        {
            Profiler.End();
            return;
        }

        // The merged mesh keeps the original mesh's color and goes through the undo stack rather
        // than replacing the mesh directly.
        FaceMesh result = FaceMesh.MergeMeshes(new List<Mesh>() { ctbPath, lineSet }, ctbPath.GetColor());
        DocumentJob overlay = new DocumentJob(stl, result);
        AppSettings.UndoStack.AddStep(overlay, false);
        Profiler.End();

        // After applying, the panel holds no model until another is loaded, and since the set is
        // emptied, edge loops will be rebuilt on the next load.
        stlIDs.Clear();
        stl = null;
        names.SetDisplayedText(string.Empty);
        CommandRegistry.Deselect.PerformClick();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
    }

    private void OnModelChanged(ChangedEventArgs e)
    {
        this.RefreshPanel();
    }

    protected override void RefreshPanel()
    {
        Profiler.RunOnUiThread(delegate
        {
            IsFillingControls = true;
            IsFillingControls = false;
            EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
        });
    }

    private void LoadModel(RenderContext value)
    {
        AppHost.ajpy().pdd.aagf(false);
        if (value == null)
        {
            return;
        }

        stl = value;
        names.SetDisplayedText(value.ModelName);

        Profiler.Begin();
        FaceMesh ctbFile = (FaceMesh)value.GetMeshList().First();
        // HashSet.Add returns false for an id already present, which is what limits edge-loop
        // building to the first load.
        if (stlIDs.Add(value.Id))
        {
            ctbFile.BuildEdgeLoopsByVertex();
        }

        Profiler.End();

        // The preview is built without stitch triangles and is drawn only when at least one
        // segment exists.
        FaceMesh lineSet = BuildStitchMesh(ctbFile, false);
        if (lineSet != null)
        {
            AppHost.ajpy().pdd.aafr(lineSet, default(Matrix4?), default(SkiaSharp.SKColor?), 0.5f);
        }
    }

    private FaceMesh BuildStitchMesh(FaceMesh ctbPath, bool isStitch)
    {
        // Gap chains come first, then chain groups, and either list may be null and is then
        // skipped.
        List<List<IndexPair>> segmentPatterns = new List<List<IndexPair>>();
        if (ctbPath.GapChains != null)
        {
            segmentPatterns.AddRange(ctbPath.GapChains);
        }

        if (ctbPath.ChainGroups != null)
        {
            segmentPatterns.AddRange(ctbPath.ChainGroups);
        }

        List<Triangle> linePieces = new List<Triangle>();
        List<List<Vector2>> stitchPieces = new List<List<Vector2>>();

        foreach (var group in segmentPatterns)
        {
            List<Vector2> stitches = new List<Vector2>();
            foreach (var seg in group)
            {
                var startPoint = ctbPath.GetTransformedVertex(seg.Start);
                var endPoint = ctbPath.GetTransformedVertex(seg.End);
                // Each segment becomes a vertical quad down to z = 0, made of two triangles;
                // segment (0,0,5)-(2,0,5) gives corners (0,0,0) and (2,0,0) as its base.
                var startBottom = new Vector3(startPoint.X, startPoint.Y, 0f);
                var endBottom = new Vector3(endPoint.X, endPoint.Y, 0f);
                linePieces.Add(new Triangle(endPoint, startPoint, startBottom));
                linePieces.Add(new Triangle(startBottom, endBottom, endPoint));
                if (isStitch)
                {
                    // Only start points are kept, one per segment, as the 2D outline of the group.
                    stitches.Add(startBottom.Xy());
                }
            }

            if (stitches.Count > 0)
            {
                stitchPieces.Add(stitches);
            }
        }

        if (isStitch)
        {
            List<Triangle> stitchLines = null;
            try
            {
                // If HatchBuilder throws, the error is logged and the wall triangles are still
                // returned without stitch triangles.
                if (stitchPieces.Count > 0)
                {
                    stitchLines = HatchBuilder.BuildSegmentsFromGroups(stitchPieces, 0f, true);
                    linePieces.AddRange(stitchLines);
                }
            }
            catch (System.Exception)
            {
                AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ldh());
            }
        }

        // Null signals that there was nothing to build, which both callers check before using the
        // result.
        if (linePieces.Count == 0)
        {
            return null;
        }

        return new FaceMesh(SkiaSharp.SKColors.AliceBlue, linePieces);
    }

    public override void Dispose()
    {
        base.Dispose();
        // Reverses the call made at the start of every LoadModel and resets the flags set in the
        // constructor.
        AppHost.ajpy().pdd.aagf(true);
        AppSettings.IsPreviewing = false;
        AppSettings.IsSnapping = false;
        EventBus.Instance().Register(new ChangedMessage());
    }

    protected override void SetSecondaryControlEnabled(bool value)
    {
        base.SetSecondaryControlEnabled(value);
        // Also enables or disables the section holding the name and image controls.
        messenger.SetSectionEnabled(value);
    }
}
