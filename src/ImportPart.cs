/// <summary>
/// One model of an advanced import (ImportJob): the loaded model, its mesh, the importer that
/// read it, how many copies to place, its new name, whether its mesh is known to be good (null:
/// not checked; false: repair it) and the scale to apply.
/// </summary>
internal sealed class ImportPart
{
    public ImportPart(RenderContext model, Mesh mesh, ModelImporter importer, int copies, string name, bool? meshIsGood, float scale)
    {
        Model = model;
        SourceMesh = mesh;
        Importer = importer;
        this.copies = copies;
        this.name = name;
        this.meshIsGood = meshIsGood;
        this.scale = scale;
    }

    private readonly int copies;
    private readonly string name;
    private readonly bool? meshIsGood;
    private readonly float scale;

    /// <summary>The imported model.</summary>
    public RenderContext Model;

    /// <summary>Its mesh.</summary>
    public Mesh SourceMesh;

    /// <summary>The importer that read it (it queues the model into the scene).</summary>
    public ModelImporter Importer;

    /// <summary>Number of copies including the model itself.</summary>
    public int GetCopies() => copies;

    /// <summary>New name of the model (empty: keep the file's name).</summary>
    public string GetName() => name;

    /// <summary>True when the mesh is good, false when it must be repaired, null when not checked.</summary>
    public bool? IsMeshGood() => meshIsGood;

    /// <summary>Uniform scale factor (1: none).</summary>
    public float GetScale() => scale;
}
