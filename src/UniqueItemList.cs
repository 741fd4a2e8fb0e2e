/*
 * Wraps triangles, deduplicated by id, for an interactive pick: cancel, pause and start undo their
 * transformation unless skipping was asked for, stop confirms it, and each posts a ProgressArgs
 * event.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class UniqueItemList : BindingBase, IControlHandle
{
    private List<Triangle> _last;
    private bool _dontTransform;

    public UniqueItemList(List<Triangle> list, bool dontTransform)
    {
        // DistinctBy keeps the first triangle of each id, in list order.
        SetItems(list.DistinctBy(id => id.GetId()).ToList());
        _dontTransform = dontTransform;
    }

    public List<Triangle> GetItems() => _last;

    public void SetItems(List<Triangle> list)
    {
        _last = list;
    }

    public void PickingWasCanceled()
    {
        // The skip flag clears on first use, so only the first cancel keeps the transformation;
        // later ones reset it.
        if (_dontTransform)
        {
            _dontTransform = false;
        }
        else
        {
            AppHost.GetInstance().DataManager.SelectionManager.ResetObjectTransformation(GetItems());
        }

        EventBus.GetInstance().Register(new ProgressArgs(null, GetItems()));
    }

    public void Stop()
    {
        // Bound at run time; a missing method throws only when called.
        dynamic selectionManager = AppHost.GetInstance().DataManager.SelectionManager;
        selectionManager.ConfirmObjectTransformation(GetItems(), true);
        EventBus.GetInstance().Register(new ProgressArgs(GetItems(), null));
    }

    public void Pause()
    {
        PickingWasCanceled();
    }

    public string GetName()
    {
        return ResourceStrings.GetString(1582524847);
    }

    public void Start() => PickingWasCanceled();
    public string? Title() => GetName();
}
