/// <summary>
/// Holds a set of selected ids and a Ray filter. The getter returns the stored set itself, so
/// changing it changes this state.
/// </summary>
internal sealed class SelectionState : IModelItem {
    private System.Collections.Generic.HashSet<uint> _selectedIds;
    private Ray _filter;
    public SelectionState(System.Collections.Generic.HashSet<uint> selectedIds, Ray filter) {
        SetSelectedIds(selectedIds);
        SetFilter(filter);
    }
    public System.Collections.Generic.HashSet<uint> GetSelectedIds() {
        return _selectedIds;
    }
    public void SetSelectedIds(System.Collections.Generic.HashSet<uint> selectedIds) {
        _selectedIds = selectedIds;
    }
    public Ray GetFilter() {
        return _filter;
    }
    public void SetFilter(Ray filter) {
        _filter = filter;
    }
}
