using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The remove-faces panel (RemoveFacesCommand). While it is open the user marks faces; the main button runs
/// ProcessUndoRedo and then ends the mode (a tool switch clears the marks before the mode's completion runs it
/// again, with none left): every model with marked faces gets a copy of its first mesh without those faces,
/// and all replacements go to the undo history as one step (as its twin GroupedItemsPage does on its button).
/// </summary>
internal sealed class XtraFaceChange : SettingsPanelBase
{
    public XtraFaceChange(ISceneNode node) : base(node, CommandRegistry.RemoveFacesCommand)
    {
        LoadSettings();
    }

    protected override void BuildControls()
    {
        BuildSimpleLayout();
        BindingManager.AddChildren(new IPropertyBag[] { ControlRow });
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    protected override void OnMainControlChanged(object sender, EventArgs e)
    {
        ProcessUndoRedo();
        base.OnMainControlChanged(sender, e);
    }

    /// <summary>Removes the marked faces from their models' first meshes as one undo step, then clears the marks.</summary>
    public void ProcessUndoRedo()
    {
        MeshBuilder marks = AppHost.ajpy().pdd.aabv;
        SupportBatch batch = new SupportBatch();
        // Marks are shared by all models; they are grouped by the id of the model they belong to.
        foreach (IGrouping<Guid, Triangle> faces in marks.GetTriangles().GroupBy(t => t.GetId()))
        {
            RenderContext model = AppSettings.LoadedModels.FirstOrDefault(m => m.Id.Equals(faces.Key));
            Mesh original = model?.GetMeshes().FirstOrDefault();
            if (original == null)
            {
                continue;
            }
            // The faces are removed from a copy; the model's mesh changes only through the undo step.
            Mesh mesh = original.Duplicate();
            mesh.RemoveTriangles(faces.Select(t => t.GetIndex()).Distinct().ToList());
            (mesh as FaceMesh)?.AssignNeighbors(0, 100, false);
            batch.Add(new DocumentJob(model, new List<Mesh> { mesh }));
        }
        marks.Reset();
        if (batch.HasItems())
        {
            AppSettings.UndoHistory.AddStep(batch, false);
        }
    }
}
