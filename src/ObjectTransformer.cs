/// <summary>
/// Undo step for a transform a mesh collected while the user was dragging (Mesh.TakePendingTransform):
/// Start applies it to the mesh, Stop applies the inverse, and the owning model's geometry, bounds
/// and collisions are refreshed after either. The flags tell the refresh what kind of change it is:
/// a pure translation (identity 3x3 part) and/or a change that stays in the build plane.
/// </summary>
internal sealed class ObjectTransformer : BindingBase, IControlHandle
{
    private readonly Matrix4 transform;
    private readonly Matrix4 inverse;
    private readonly Mesh mesh;
    private readonly EditableObject owner;

    public ObjectTransformer(Matrix4 transform, Mesh mesh, EditableObject owner, bool isTranslation, bool isPlanar)
    {
        this.transform = transform;
        inverse = transform.Inverted();
        this.mesh = mesh;
        this.owner = owner;
        IsTranslation = isTranslation;
        IsPlanar = isPlanar;
    }

    /// <summary>The change only moves the mesh (its 3x3 part is the unit matrix).</summary>
    public bool IsTranslation { get; }

    /// <summary>The change stays in the build plane (Z row and column untouched).</summary>
    public bool IsPlanar { get; }

    public void Start() => Apply(transform);

    public void Stop() => Apply(inverse);

    public void Pause() => Apply(transform);

    public string? Title() => (owner as FCore.objects.RenderContext)?.Name ?? (owner as ChildItem)?.GetModel()?.Name;

    private void Apply(Matrix4 matrix)
    {
        mesh.ApplyMatrix(matrix);
        FCore.objects.RenderContext model = owner as FCore.objects.RenderContext ?? (owner as ChildItem)?.GetModel();
        if (model == null)
        {
            return;
        }
        AppSettings.Scene.UpdateGeometry(model);
        AppSettings.Scene.UpdateBounds(model);
        AppSettings.Scene.UpdateCollisions(model);
    }
}
