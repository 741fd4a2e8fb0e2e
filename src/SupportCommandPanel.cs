/// <summary>
/// Side panel of the support command (SupportCommand2): shown once per session under the
/// command's node.
/// </summary>
internal sealed class SupportCommandPanel : IPresenter
{
    private readonly ISceneNode node;

    public SupportCommandPanel(ISceneNode node)
        : base(node, ResourceStrings2.ljz(), typeof(GizmoScene))
    {
        this.node = node;
    }

    public ISceneNode GetNode()
    {
        return node;
    }
}
