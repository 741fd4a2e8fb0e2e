/// <summary>
/// Binds a DrawableElement to a RenderContext and toggles whether the element is in the list that
/// the style's overlay returns from GetDrawableElements. Apply, Start and Pause remove the node
/// from that list, and Stop adds it back without checking for duplicates. Each of these does
/// nothing when overlay is null. The constructor stores both objects and unlocks the node. The
/// title is a resource string followed by the style's ModelName.
/// </summary>
internal sealed class NodeStyleBinding : BindingBase, IControlHandle
{
    private RenderContext style;
    private DrawableElement node;

    public NodeStyleBinding(RenderContext style, DrawableElement node)
    {
        SetStyle(style);
        SetNode(node);
        GetNode().SetIsLocked(false);
    }

    public RenderContext GetStyle()
    {
        return this.style;
    }

    public void SetStyle(RenderContext me)
    {
        this.style = me;
    }

    public DrawableElement GetNode()
    {
        return this.node;
    }

    public void SetNode(DrawableElement zero)
    {
        this.node = zero;
    }

    public void Apply()
    {
        if (GetStyle().overlay != null)
        {
            List<DrawableElement> elements = GetStyle().overlay.GetDrawableElements();
            elements.Remove(GetNode());
        }
    }

    public void Stop()
    {
        if (GetStyle().overlay != null)
        {
            List<DrawableElement> elements = GetStyle().overlay.GetDrawableElements();
            elements.Add(GetNode());
        }
    }

    public void Pause()
    {
        Apply();
    }

    public string GetTitle()
    {
        return ResourceStrings.GetString(1582525172) + GetStyle().ModelName;
    }

    public void Start() => Apply();
    public string? Title() => GetTitle();
}
