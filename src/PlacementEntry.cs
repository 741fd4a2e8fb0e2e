using FCore.objects;

/// <summary>
/// One imported model in the placement form: the model, the importer that read it, and the
/// values the form's row gives it (name, scale ratio, number of instances, whether its mesh is
/// sound). Checked marks an entry whose mesh check has not run yet.
/// </summary>
internal sealed class PlacementEntry
{
    /// <summary>The model.</summary>
    public readonly RenderContext Model;
    /// <summary>The model seen as an EditableObject, whose children are its meshes.</summary>
    public readonly EditableObject Item;
    public readonly ModelImporter Importer;
    public bool Checked = true;

    private string name;
    private float ratio = 1f;
    private int level = 1;
    private bool? valid;

    public PlacementEntry(RenderContext item, ModelImporter importer)
    {
        Model = item;
        Item = item;
        Importer = importer;
        name = item.Name;
    }

    public string GetName() => name;

    public void SetName(string value) => name = value;

    /// <summary>Scale factor applied before placing (1 keeps the size).</summary>
    public float GetRatio() => ratio;

    public void SetRatio(float value) => ratio = value;

    /// <summary>Number of instances placed, the original included.</summary>
    public int GetLevel() => level;

    public void SetLevel(int value) => level = value;

    /// <summary>False when the mesh check found errors (the model is repaired), null when not checked.</summary>
    public bool? GetValid() => valid;

    public void SetValid(bool? value) => valid = value;
}
