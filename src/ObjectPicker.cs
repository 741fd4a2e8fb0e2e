/// <summary>
/// Undoable transform of one mesh of a part (or of an attached group of a part), built by
/// SceneState.BuildUndoCommands from the transform a drag left pending on the mesh. Doing and redoing
/// apply the transform to the mesh, undoing applies its inverse; the owning part is recorded as
/// changed each time.
/// </summary>
internal sealed class ObjectPicker : CreationTimestamp, ICommandTarget
{
    private readonly Matrix42 transform;

    private readonly Matrix42 inverseTransform;

    private readonly MeshModel mesh;

    private readonly Bag owner;

    /// <summary>
    /// identity: the rotation/scale part of the transform was found to be the identity;
    /// translationOnly: the transform only moves the mesh. Both are worked out by the caller.
    /// </summary>
    public ObjectPicker(Matrix42 transform, MeshModel mesh, Bag owner, bool identity, bool translationOnly)
    {
        this.transform = transform;
        inverseTransform = transform.Inverted();
        this.mesh = mesh;
        this.owner = owner;
        IsIdentity = identity;
        IsTranslationOnly = translationOnly;
    }

    public bool IsIdentity { get; }

    public bool IsTranslationOnly { get; }

    public MeshModel GetMesh()
    {
        return mesh;
    }

    private void ApplyTransform(Matrix42 matrix)
    {
        mesh.MultiplyTransform(matrix);
        if (owner is ObjectGroup part)
        {
            // The part's stored boxes follow its meshes (the scale page reads its new size from them).
            part.ResetDisplay();
            SceneState.undoHistory.AddChangedObject(part);
        }
    }

    public string GetDescription()
    {
        return "transform";
    }

    void ICommandTarget.Initialize() => ApplyTransform(transform);

    void ICommandTarget.UpdateReverse() => ApplyTransform(inverseTransform);

    void ICommandTarget.Shutdown() => ApplyTransform(transform);

    string ICommandTarget.DescribeAll() => GetDescription();
}
