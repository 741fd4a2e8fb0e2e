/// <summary>
/// Names used by the face/point pick handlers for the existing fields.
/// </summary>
internal sealed partial class DocumentLoadedArgs
{
    public RenderContext InteractionObject => Model;

    /// <summary>The hit point (PrimarySettings).</summary>
    public Vector3 HitPoint => PrimarySettings;

    public Vector3 InteractionPoint => PrimarySettings;

    /// <summary>The hit face normal (SecondarySettings).</summary>
    public Vector3 HitNormal => SecondarySettings;

    /// <summary>The picked face id (Id), as passed to the mesh face lookup.</summary>
    public int FaceId => Id;

    public int Selection => Id;

    /// <summary>The pointer x (Index).</summary>
    public int zip => Index;
}
