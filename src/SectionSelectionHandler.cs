/// <summary>
/// Selection handle for one triangle of the workspace's section mesh. Apply, Start and Pause add
/// the triangle if it is absent and post ProgressArgs with it in the first slot, while Stop removes
/// it and posts it in the second slot. Each call reads the current target, which SetTarget can
/// replace between calls.
/// </summary>
internal sealed class SectionSelectionHandler : BindingBase, IControlHandle
{
    private Triangle target;

    public SectionSelectionHandler(Triangle triangle)
    {
        SetTarget(triangle);
    }

    public Triangle GetTarget()
    {
        return target;
    }

    public void SetTarget(Triangle triangle)
    {
        target = triangle;
    }

    public void Apply()
    {
        MeshBuilder builder = AppHost.GetInstance().Workspace.SectionMesh;
        builder.AddIfAbsent(GetTarget());
        EventBus.Instance().Register<ProgressArgs>(new ProgressArgs(GetTarget(), null));
    }

    public void Stop()
    {
        MeshBuilder builder = AppHost.GetInstance().Workspace.SectionMesh;
        builder.TryRemoveTriangle(GetTarget());
        EventBus.Instance().Register<ProgressArgs>(new ProgressArgs(null, GetTarget()));
    }

    public void Pause()
    {
        Apply();
    }

    public string GetDescription()
    {
        return ResourceStrings.GetString(1582524847);
    }

    public void Start() => Apply();
    public string? Title() => GetDescription();
}
