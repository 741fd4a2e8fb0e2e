/*
 * Applies a replacement mesh list to an ObjectGroup as an undoable command, and restores the
 * group's earlier meshes on undo. Both constructors record the target list and whatever the group
 * returns from GetAllMeshes at that moment, so the command must be built before the group is
 * changed. Every apply runs the same sequence: swap meshes, recompute bounds, reset triangulation,
 * notify the undo history, then refresh preview and slicing.
 */
using System.Collections.Generic;
using FCore.objects;

internal sealed class ObjectEditCommand : CreationTimestamp, ICommandTarget {
    private ObjectGroup document;
    private List<MeshModel> previousItems;
    private List<MeshModel> currentItems;

    public ObjectEditCommand(ObjectGroup group, List<MeshModel> items) {
        SetDocument(group);
        SetCurrentItems(items);
        SetPreviousItems(group.GetAllMeshes());
    }

    public ObjectEditCommand(ObjectGroup group, MeshModel item) {
        SetDocument(group);
        // Wraps the single mesh in a one-element list, so both apply paths always work on lists.
        SetCurrentItems(new List<MeshModel> { item });
        SetPreviousItems(group.GetAllMeshes());
    }

    public ObjectGroup GetDocument() {
        return document;
    }

    public void SetDocument(ObjectGroup group) {
        document = group;
    }

    public List<MeshModel> GetPreviousItems() {
        return previousItems;
    }

    public void SetPreviousItems(List<MeshModel> items) {
        previousItems = items;
    }

    public List<MeshModel> GetCurrentItems() {
        return currentItems;
    }

    public void SetCurrentItems(List<MeshModel> items) {
        currentItems = items;
    }

    public void ApplyCurrent() {
        GetDocument().ReplaceMeshes(GetCurrentItems());
        // Bounds are recalculated for each mesh just installed, after the swap and before
        // triangulation is reset and listeners refresh.
        foreach (MeshModel item in GetCurrentItems()) {
            item.RecalcBounds();
        }

        GetDocument().ResetTriangulation(false);
        SceneState.undoHistory.AddChangedObject(GetDocument());
        SceneState.undoHistory.UpdateChangedObject(GetDocument());
        SceneState.RefreshPreview();
        SceneState.RefreshSlicing();
    }

    public void ApplyPrevious() {
        GetDocument().ReplaceMeshes(GetPreviousItems());
        foreach (MeshModel item in GetPreviousItems()) {
            item.RecalcBounds();
        }

        GetDocument().ResetTriangulation(false);
        // The group is reported to the undo history through both calls, add then update, on undo
        // just as on do.
        SceneState.undoHistory.AddChangedObject(GetDocument());
        SceneState.undoHistory.UpdateChangedObject(GetDocument());
        SceneState.RefreshPreview();
        SceneState.RefreshSlicing();
    }

    public void Execute() {
        ApplyCurrent();
    }

    public string GetDescription() {
        return EncodedStringTable.LookupString(-2032522860) + GetDocument().Label;
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => ApplyCurrent();

    void ICommandTarget.UpdateReverse() => ApplyPrevious();

    /// <summary>
    /// Redo replays the current list through Execute, which is the same path as Initialize.
    /// </summary>
    void ICommandTarget.Shutdown() => Execute();

    string ICommandTarget.DescribeAll() => GetDescription();
}
