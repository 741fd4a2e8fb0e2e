/*
 * Merges one Bendable into another as an undoable command. The constructor picks the node with
 * more segments as primary, with ties going to the first argument. Apply moves the secondary's
 * connections onto the primary, removes the secondary from the store's children and renames the
 * primary. Stop reverses each of these steps and restores the primary's original name. Both then
 * run the same three UndoHistory queue calls on the store, while Start and Pause just call Apply
 * and Title returns the GetDescription text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;

internal sealed class SwapNodeCommand : BindingBase, IControlHandle
{
    private RenderContext store;

    private Bendable primaryNode;

    private Bendable secondaryNode;

    private string primaryName;

    private string secondaryName;

    public SwapNodeCommand(RenderContext store, Bendable first, Bendable second)
    {
        SetStore(store);
        // Example: 3 segments against 2 makes first the primary; 2 against 2 also keeps first as
        // primary because the test is >=.
        if (first.GetSegments().Count >= second.GetSegments().Count)
        {
            SetPrimaryNode(first);
            SetSecondaryNode(second);
            SetSecondaryName(second.ItemName);
            // The name is captured here, before Apply overwrites ItemName, so that Stop can
            // restore it.
            SetPrimaryName(first.ItemName);
        }
        else
        {
            SetPrimaryNode(second);
            SetSecondaryNode(first);
            SetSecondaryName(first.ItemName);
            SetPrimaryName(second.ItemName);
        }
    }

    public RenderContext GetStore()
    {
        return store;
    }

    public void SetStore(RenderContext a)
    {
        store = a;
    }

    public Bendable GetPrimaryNode()
    {
        return primaryNode;
    }

    public void SetPrimaryNode(Bendable a)
    {
        primaryNode = a;
    }

    public Bendable GetSecondaryNode()
    {
        return secondaryNode;
    }

    public void SetSecondaryNode(Bendable a)
    {
        secondaryNode = a;
    }

    private string GetPrimaryName()
    {
        return primaryName;
    }

    private void SetPrimaryName(string a)
    {
        primaryName = a;
    }

    private void SetSecondaryName(string a)
    {
        secondaryName = a;
    }

    public void Apply()
    {
        // Each connection of the secondary node is handed to the primary through AppendSegment; Stop undoes
        // this with RemoveSegment over the same list.
        foreach (Connection item in GetSecondaryNode().GetSegments())
        {
            GetPrimaryNode().AppendSegment(item);
        }
        // The secondary node leaves the store's GetChildren collection. Stop adds it back.
        GetStore().GetChildren().Remove(GetSecondaryNode());
        GetPrimaryNode().ItemName = ResourceStrings2.lxt();
        // QueueGeometryUpdate, QueueBoundsUpdate and QueueCollisionUpdate run after every change so the store is refreshed after both Apply and
        // Stop.
        AppSettings.UndoHistory.QueueGeometryUpdate(GetStore());
        AppSettings.UndoHistory.QueueBoundsUpdate(GetStore());
        AppSettings.UndoHistory.QueueCollisionUpdate(GetStore());
    }

    public void Stop()
    {
        foreach (Connection item in GetSecondaryNode().GetSegments())
        {
            // Walks the secondary's GetSegments list again, so it removes exactly the connections
            // Apply appended only if that list is unchanged since Apply.
            GetPrimaryNode().RemoveSegment(item);
        }
        GetStore().GetChildren().Add(GetSecondaryNode());
        GetPrimaryNode().ItemName = GetPrimaryName();
        AppSettings.UndoHistory.QueueGeometryUpdate(GetStore());
        AppSettings.UndoHistory.QueueBoundsUpdate(GetStore());
        AppSettings.UndoHistory.QueueCollisionUpdate(GetStore());
    }

    public void Pause()
    {
        Apply();
    }

    public string GetDescription()
    {
        // Joins three resource strings with the secondary name, the primary name and the store's
        // ModelName; if called after Apply, the primary name shown is already the renamed one.
        return ResourceStrings.GetString(1582525091) + GetSecondaryNode().ItemName + ResourceStrings.GetString(1582525248) + GetPrimaryNode().ItemName + ResourceStrings.GetString(1582525303) + GetStore().ModelName;
    }

    public void Start() => Apply();
    public string? Title() => GetDescription();
}
