using System.Collections.Generic;

/// <summary>
/// Undoable step that gives a model new meshes (repair, hole fill, join, text, import):
/// Start puts the new meshes in place of the model's meshes, Stop puts the old ones back and
/// Pause (redo) does Start again. Each refreshes the model's boxes to its meshes.
/// </summary>
internal sealed class DocumentJob : BindingBase, IControlHandle
{
    private readonly RenderContext model;
    private readonly List<Mesh> newMeshes;
    private List<Mesh> oldMeshes;

    public DocumentJob(RenderContext model, List<Mesh> meshes)
    {
        this.model = model;
        newMeshes = meshes ?? new List<Mesh>();
    }

    public DocumentJob(RenderContext model, Mesh mesh)
        : this(model, new List<Mesh> { mesh })
    {
    }

    public RenderContext GetModel() => model;

    public List<Mesh> GetMeshes() => newMeshes;

    public void Start()
    {
        List<Mesh> meshes = model.GetMeshList();
        oldMeshes = new List<Mesh>(meshes);
        meshes.Clear();
        meshes.AddRange(newMeshes);
        model.RefreshBoxes();
    }

    public void Stop()
    {
        if (oldMeshes == null)
        {
            return;
        }
        List<Mesh> meshes = model.GetMeshList();
        meshes.Clear();
        meshes.AddRange(oldMeshes);
        model.RefreshBoxes();
    }

    public void Pause() => Start();

    public string Title() => model?.Name;
}
