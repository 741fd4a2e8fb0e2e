/// <summary>
/// Holds one RenderContext and moves it out of or back into the shared AppSettings.fStls
/// collection. Remove, Pause and Start all take it out, while Stop adds it back. After either
/// change the canvas is redrawn, but only when it is not playing. Title shows a resource-string
/// prefix followed by the item's Name.
/// </summary>
internal sealed class FStlRegistration : BindingBase, IControlHandle
{
    private RenderContext stl;

    public RenderContext GetItem()
    {
        return stl;
    }

    public void SetItem(RenderContext value)
    {
        stl = value;
    }

    public FStlRegistration(RenderContext stl)
    {
        SetItem(stl);
    }
    public void Remove()
    {
        AppSettings.fStls.Remove(GetItem());
        if (!AppSettings.fGlcanvas().IsPlaying())
        {
            AppSettings.fGlcanvas().Redraw(true);
        }
    }

    public void Stop()
    {
        AppSettings.fStls.Add(GetItem());
        if (!AppSettings.fGlcanvas().IsPlaying())
        {
            AppSettings.fGlcanvas().Redraw(true);
        }
    }
    public void Pause()
    {
        Remove();
    }
    public string GetItemSuffix()
    {
        // GetItem() is dereferenced directly, so a registration built with a null RenderContext
        // throws here.
        return ResourceStrings.GetString(1582525137) + GetItem().Name;
    }

    public void Start() => Remove();
    public string? Title() => GetItemSuffix();
}
