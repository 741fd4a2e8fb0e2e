/*
 * Connects one drawable element to a render context's overlay. Apply, Start and Pause add the
 * element to the overlay's drawable list, and Stop removes it. Each does nothing while the overlay
 * is null. The title is a resource string followed by the context's model name.
 */
using FCore.objects;

internal sealed class NodeBinding : BindingBase, IControlHandle
{
    private RenderContext state;
    private DrawableElement item;

    public NodeBinding(RenderContext value, DrawableElement node)
    {
        SetState(value);
        SetItem(node);
    }

    public RenderContext State()
    {
        return state;
    }

    public void SetState(RenderContext value)
    {
        state = value;
    }

    public DrawableElement Item()
    {
        return item;
    }

    public void SetItem(DrawableElement value)
    {
        item = value;
    }
    
    public void Apply()
    {
        // The overlay is checked on each call, so if it is null at that moment the element is not
        // added, even when an overlay is set later.
        if (State().overlay != null)
        {
            State().overlay.GetDrawableElements().Add(Item());
        }
    }

    public void Stop()
    {
        if (State().overlay != null)
        {
            State().overlay.GetDrawableElements().Remove(Item());
        }
    }

    public void Pause()
    {
        Apply();
    }

    public string GetTitle()
    {
        return ResourceStrings.GetString(1582527717) + State().ModelName; 
    }

    public void Start() => Apply();
    public string? Title() => GetTitle();
}
