using System.Collections.Generic;

using FCore.objects;

/// <summary>
/// Links a scene object to an item in its Overlay list: starting adds the item and Stop removes it.
/// </summary>
internal sealed class PartListSync : BindingBase, IControlHandle

{
    private FCore.objects.RenderContext _stl;

    private IIdentifiedItem _item;

    public PartListSync(FCore.objects.RenderContext stl, IIdentifiedItem item)
    {
        SetTarget(stl);
        SetItem(item);
    }

    public FCore.objects.RenderContext GetTarget() { return _stl; }

    public void SetTarget(FCore.objects.RenderContext value) { _stl = value; }

    public IIdentifiedItem GetItem() { return _item; }

    public void SetItem(IIdentifiedItem value) { _item = value; }

    /// <summary>
    /// Does nothing when the target has no Overlay; calling it twice adds the item twice, since
    /// List.Add does not check for duplicates.
    /// </summary>
    public void Apply()

    {
        if (GetTarget().Overlay != null)
        {
            List<IIdentifiedItem> list = GetTarget().Overlay.GetSupportItems();
            list.Add(GetItem());
        }
    }

    /// <summary>
    /// List.Remove drops only the first match, so an item added twice needs two Stop calls.
    /// </summary>
    public void Stop()

    {
        if (GetTarget().Overlay != null)
        {
            List<IIdentifiedItem> list = GetTarget().Overlay.GetSupportItems();
            list.Remove(GetItem());
        }
    }

    /// <summary>
    /// Pause adds the item again rather than removing it.
    /// </summary>
    public void Pause()
    {
        Apply();
    }

    /// <summary>
    /// The label is a resource string followed by the target's aseg.
    /// </summary>
    public string GetTitleText()
    {
        string text = ResourceStrings.GetString(1582524918);
        return text + GetTarget().ModelName;
    }

    public void Start() => Apply();
    public string? Title() => GetTitleText();
}
