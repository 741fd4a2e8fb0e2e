using System.Linq;

public partial class ChildItem
{
    /// <summary>Whether changes of this item are passed on to linked copies.</summary>
    private bool buffered;

    public void SetBuffered(bool value) => buffered = value;

    public bool GetBuffered() => buffered;

    /// <summary>True when every mesh of the item is ready.</summary>
    public bool IsReady() => GetMeshes().All(mesh => mesh.IsReady());

    /// <summary>
    /// Drain holes (FileItem) are cut from the model rather than printed; they are the entries
    /// the model lists as its value entries.
    /// </summary>
    public bool HasContent() => this is FileItem;

    /// <summary>Shown and printed (Visible).</summary>
    public bool IsShown
    {
        get => Visible;
        set => Visible = value;
    }
}
