using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

[ImageAttribute(SettingsPage.Mesh, "\nThe join disjoint mesh command joins multiple parts in 1 single part. You can use this for example " +
        "after first splitting your part; editing and then joining it together again. Please note that this can't be run " +
        "on parts with supports or other attached objects.\n", 0)]
sealed class JoinDisjointMeshCommand2 : CommandBase
{
    public JoinDisjointMeshCommand2() : base(ResourceStrings.GetString(1582521876))
    {
        SetLabel(ResourceStrings.GetString(1582530576));
        SetTooltip(ResourceStrings.GetString(1582530576));
        SetItemType(typeof(CirclesAndTrianglesDemo));
        SetCategory(ResourceStrings2.MeshCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.JoinDisjointMesh();
    }

    public override string Description()
    {
        return ResourceStrings2.JoinDisjointMesh();
    }

    /// <summary>
    /// Merges the face meshes of all regular models into one model. The source models and the
    /// joined model go into one batch that is pushed as a single undo step.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (!Profiler.CanStart(false))
            return;
        List<RenderContext> models = AppSettings.GetRegularModels();
        if (!Profiler.ValidateSelection(models))
            return;
        Profiler.BeginOperation();

        SupportBatch batch = new SupportBatch();
        List<Mesh> meshes = new List<Mesh>();
        // The joined model takes the name of the first selected loaded model.
        var name = AppSettings.LoadedModels.Where(r => r.IsSelected()).First().Name;
        SKColor color = SKColors.Black;
        foreach (var model in models)
        {
            foreach (var mesh in model.GetMeshes())
            {
                if (mesh is FaceMesh)
                {
                    // The merged mesh takes the colour of the last face mesh found, and stays
                    // black only if there is none.
                    color = mesh.GetColor();
                    meshes.Add(mesh);
                }
            }
            batch.AddItem(new FStlRegistration(model));
        }
        {
            var merged = FaceMesh.MergeMeshesWithFaces(meshes, color);
            merged.AssignNeighbors(30, 30, false);
            RenderContext joined = new RenderContext(name, merged);
            batch.AddItem(new StlItemHolder(joined));
            AppSettings.UndoStack.Push(batch, false);
            Profiler.EndOperation();
        }
    }
}
