/// <summary>
/// Names used by the face/point pick handlers for the existing fields.
/// </summary>
internal sealed partial class DocumentLoadedArgs
{
    /// <summary>The picked object (Model).</summary>
    public RenderContext zij => Model;

    public RenderContext InteractionObject => Model;

    /// <summary>The hit point (PrimarySettings).</summary>
    public Vector3 zik => PrimarySettings;

    public Vector3 InteractionPoint => PrimarySettings;

    /// <summary>The hit face normal (SecondarySettings).</summary>
    public Vector3 zil => SecondarySettings;

    /// <summary>The picked face id (Id), as passed to the mesh face lookup.</summary>
    public int zim => Id;

    public int Selection => Id;

    /// <summary>The pointer x (Index).</summary>
    public int zip => Index;
}
