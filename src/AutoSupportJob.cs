using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using FCore.pelleria;

/// <summary>
/// The automatic-support job for RenderContext models (support panels, the support command, the
/// exporters). It runs the existing SupportGenerator, which works on ObjectGroup models: each
/// context's meshes are handed over as one group, and the support structures the generator
/// attaches to that group are added back to the context as child items. The run (lift and supports) is one
/// undo step of the AppHost layer's history, which the window's Undo takes back.
/// </summary>
internal sealed class AutoSupportJob : BackgroundJob
{
    private readonly NotifyHandler notify;
    private readonly List<RenderContext> models;
    private readonly SupportProfile profile;
    private bool analyze;
    private bool place;
    private bool build;
    private SupportGenerator generator;

    /// <param name="largeLattice">Set by the power-lattice panel: the structure becomes LargeLattice.</param>
    public AutoSupportJob(LogCallback log, NotifyHandler notify, List<RenderContext> models, SupportProfile profile, bool largeLattice)
        : base(null, log)
    {
        this.notify = notify;
        this.models = models ?? new List<RenderContext>();
        this.profile = profile;
        if (largeLattice && profile != null)
        {
            profile.SupportStructureType = SupportStructureType.LargeLattice;
        }
    }

    /// <summary>Runs the passes on a background thread and returns at once.</summary>
    public void Start(bool analyze, bool place, bool build) => Run(analyze, place, build, false);

    /// <summary>Runs the passes in the background (the console command returns while it runs).</summary>
    public void StartInBackground(bool analyze, bool place, bool build) => Run(analyze, place, build, false);

    /// <summary>Runs the passes on the calling thread and returns when they are done.</summary>
    public void RunSynchronously(bool analyze, bool place, bool build) => Run(analyze, place, build, true);

    private void Run(bool analyze, bool place, bool build, bool synchronous)
    {
        this.analyze = analyze;
        this.place = place;
        this.build = build;
        Start2(synchronous);
    }

    /// <summary>Cancelling the job cancels the generator it runs.</summary>
    public override void Cancel()
    {
        base.Cancel();
        generator?.Cancel();
    }

    protected override void Execute()
    {
        bool failed = false, lifted = false;
        Dictionary<ObjectGroup, RenderContext> groups = new Dictionary<ObjectGroup, RenderContext>();
        foreach (RenderContext model in models)
        {
            if (model?.GetMeshes() == null || model.GetMeshes().Count == 0)
                continue;
            // The model itself is lifted above the base (as the generator lifts a group), so the
            // group below is made where the model ends up and the generator leaves it in place.
            if (analyze && profile.PlaceAboveBase && Math.Abs(model.GetBaseHeight() + profile.PlaceAboveBaseAmount - model.GetPrimaryBox().GetMin().Z) > 0.001f)
            {
                // The lift is an undo step of the AppHost layer's history (as ModelProcessor lifts parts); the next lifts
                // and the supports fold into it, so the run is one step.
                AppSettings.IsSliceEnabled = true;
                model.AdjustHeight(profile.PlaceAboveBaseAmount);
                AppSettings.IsSliceEnabled = false;
                AppSettings.UndoStack.Push(AppSettings.BuildChangeSet(new List<RenderContext> { model }), lifted);
                lifted = true;
                model.RefreshBoxes();
            }
            groups.Add(ToGroup(model), model);
        }
        if (groups.Count > 0 && !hasFailed)
        {
            // The generator takes its floor from the scene slicer's first layer: the slicer plans the layers of these groups.
            SceneState.GetSlicer().CreateZLayers(groups.Keys.ToList(), SceneState.GetPrintProfile());
            // The generator reports its end through the callback; it runs on this thread.
            generator = new SupportGenerator(GetContext(), (f, m) => failed = f, groups.Keys.ToList(), profile);
            // The generator records its steps on the temporary groups in the scene layer's history (the window's): they go to one of their own.
            ProfileRegistry history = SceneState.undoHistory;
            SceneState.undoHistory = new ProfileRegistry();
            generator.StartImmediate(analyze, place, build);
            SceneState.undoHistory = history;
            failed |= generator.HasFailed();
            // A cancelled or failed run hands nothing back (an empty batch is no undo step).
            SupportBatch supports = new SupportBatch();
            foreach (KeyValuePair<ObjectGroup, RenderContext> pair in groups)
            {
                if (!failed && !hasFailed)
                    AddSupportsTo(pair.Value, pair.Key, supports);
            }
            AppSettings.UndoStack.Push(supports, lifted);
        }
        isRunning = false;
        notify?.Invoke(failed || hasFailed, null);
    }

    /// <summary>The context's meshes as one group, placed where the context is, on the same floor; withSupports adds its child items' meshes (the slice's part).</summary>
    internal static ObjectGroup ToGroup(RenderContext model, bool withSupports = false)
    {
        ObjectGroup group = new ObjectGroup(model.Name);
        // The slice's part is the model to the slicer: its id (which its linked copies name) and its material.
        if (withSupports) { group.Id = model.Id; group.PrintProfileId = model.PrintProfileId; }
        // The group's floor is the model's base height.
        group.SetAngle(model.GetBaseHeight());
        foreach (Mesh mesh in withSupports ? model.GetMeshes().Concat(model.GetChildren().SelectMany(child => child.GetMeshes())) : model.GetMeshes())
        {
            List<Triangle6> faces = new List<Triangle6>();
            for (int i = 0; i < mesh.GetTriangles().Length; i++)
            {
                faces.Add(mesh.CreateTriangle(i, Guid.Empty));
            }
            group.GetMeshes().Add(new MeshModel(mesh.GetColor(), faces));
        }
        // The model's support or no-support region (its first mesh's faces, kept in order above) masks the group's contacts.
        if (model.Overlay?.GetPlan() != null)
        {
            group.SupportParams = new SupportObjectSet();
            group.SupportParams.SetSupportSettings(new SupportSurface(model.Overlay.GetPlan().IsSupport(), model.Overlay.GetPlan().GetItemName(), model.Overlay.GetPlan().GetFaceIndices(), group));
        }
        BoundingBox box = model.GetPrimaryBox();
        group.SetPrimaryBounds(new BoundingBox2(box.GetMin(), box.GetMax()));
        group.SetSecondaryBounds(new BoundingBox2(box.GetMin(), box.GetMax()));
        return group;
    }

    /// <summary>Each support object the generator attached to the group becomes a child item of the context (a step of the batch).</summary>
    private static void AddSupportsTo(RenderContext model, ObjectGroup group, SupportBatch supports)
    {
        foreach (AttachedObjectGroup support in group.GetChildren())
        {
            ChildItem item = new ChildItem(model, support.GetSettings(), support.Name);
            // A lattice is tessellated (its beams and nodes become triangles); other supports hand over their meshes.
            foreach (MeshModel part in support.CreateRenderGroups())
            {
                Mesh mesh = new Mesh(part.GetColor());
                mesh.SetVertices(part.GetTransformedVertices());
                mesh.SetTriangles(part.GetTriangles().ToArray());
                item.GetChildren().Add(mesh);
            }
            supports.Add(new ModelCommand(model, item));
        }
    }
}
