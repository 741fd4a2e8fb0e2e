/*
 * Builds an undoable command from a list of triangles, keeping one triangle per layer. Apply hands
 * that list to the scene's scale layer and publishes a ChangedMessage with the list as its first
 * argument. Revert deselects the same list and publishes it as the second argument. The
 * ICommandTarget members route to Apply, Revert and Redo.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class DistinctItemList : CreationTimestamp, ICommandTarget
{
    List<Triangle6> holes;

    bool enabledoublerun;
    public List<Triangle6> GetItems()
    {
        return holes;
    }

    public void SetItems(List<Triangle6> value)
    {
        holes = value;
    }

    public DistinctItemList(List<Triangle6> paramholes, bool dr)
    {
        // DistinctBy keeps the first triangle seen for each GetLayer value; triangles on layers 1,
        // 1, 2 leave two items.
        SetItems(paramholes.DistinctBy(a => a.GetLayer()).ToList());
        enabledoublerun = dr;
    }

    public void Apply()
    {
        // With the constructor flag true, the first Apply skips SetTriangles and clears the flag,
        // but still publishes; every later Apply or Redo sets the triangles.
        if (enabledoublerun)
        {
            enabledoublerun = false;
        }
        else
        {
            AppStartup.GetMainWindow().SceneView.scaleLayer.SetTriangles(GetItems(), true);
        }
        MessageBus.GetInstance().Publish(new ChangedMessage(GetItems(), (List<Triangle6>)null));
    }

    public void Revert()
    {
        ThickLineRenderer renderer = AppStartup.GetMainWindow().SceneView.scaleLayer;
        renderer.Deselect(GetItems());
        MessageBus.GetInstance().Publish(new ChangedMessage((List<Triangle6>)null, GetItems()));
    }

    public void Redo()
    {
        Apply();
    }

    public string GetDescription() => EncodedStringTable.LookupString(-2032522317);

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Apply();

    void ICommandTarget.UpdateReverse() => Revert();

    void ICommandTarget.Shutdown() => Redo();

    string ICommandTarget.DescribeAll() => GetDescription();
}
