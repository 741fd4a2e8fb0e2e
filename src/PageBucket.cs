/*
 * Lets a Vector2 array be taken out of, and put back into, the layer collection of a store's first
 * mesh as a command that can be undone. The store, float key and array are kept at construction
 * and not changed by the command methods. Initialize and Shutdown both remove the array, while
 * UpdateReverse adds it back under the stored key.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class PageBucket : CreationTimestamp, ICommandTarget
{
    private ObjectGroup store;
    private float key;
    private Vector2[] items;

    public PageBucket(ObjectGroup store, float key, Vector2[] items)
    {
        SetStore(store);
        SetKey(key);
        SetItems(items);
    }

    #region Consolidated Get Set

    public ObjectGroup GetStore()
    {
        return store;
    }

    public void SetStore(ObjectGroup o)
    {
        store = o;
    }

    public float GetKey()
    {
        return key;
    }

    public void SetKey(float f)
    {
        key = f;
    }

    public Vector2[] GetItems()
    {
        return items;
    }

    public void SetItems(Vector2[] v)
    {
        items = v;
    }
    #endregion

    #region Public Methods

    public void RemoveItemFromBucket()
    {
        // Only the first mesh of the store is changed; First throws if the store has no meshes,
        // and the cast throws if that mesh is not a CurvesDisplay.
        var firstLayerGroup = ((CurvesDisplay)GetStore().GetAllMeshes().First());

        foreach (var heightGroup in firstLayerGroup.GetLayers())
        {
            // Every layer holding this array loses it, so an array placed under several heights is
            // removed from each of them.
            if (heightGroup.Value.Contains(GetItems()))
            {
                heightGroup.Value.Remove(GetItems());
            }
        }

        // Bounds are recomputed and the display processed after every change, in both the remove
        // and the add path.
        firstLayerGroup.ComputeBounds();
        firstLayerGroup.Process();
    }

    public void AddItemToBucket()
    {

        var firstLayerGroup = ((CurvesDisplay)GetStore().GetAllMeshes().First());
        var heightGroups = firstLayerGroup.GetLayers();

        var targetHeight = GetKey();

        // The array is added back only under the stored key, even if the removal took it from
        // other layers too.
        heightGroups[targetHeight].Add(this.GetItems());

        firstLayerGroup.ComputeBounds();
        firstLayerGroup.Process();
    }

    public void Remove()
    {
        this.RemoveItemFromBucket();
    }

    public string GetLabel()
    {
        return "[Bed] PrintObject_Slice_PrintRegion_Fill_Path: " + this.GetStore().Label;
    }
    #endregion

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RemoveItemFromBucket();

    void ICommandTarget.UpdateReverse() => AddItemToBucket();

    void ICommandTarget.Shutdown() => Remove();

    string ICommandTarget.DescribeAll() => GetLabel();
}
