/*
 * Tree list node for one layer of a print job, holding the layer number, the owning job's id and a
 * visibility flag that starts false. Its icon calls back into GetLabel and ToggleVisibility.
 * Toggling finds the job in SceneState.extraObjects whose id matches and flips the flag. It then
 * starts a slice of this layer, commits the selection, refreshes slicing and publishes an
 * OptionFlags message.
 */
using System;
using System.Linq;

internal sealed partial class LayerTreeNode : FTreeListObjects.FTreeNode
{
    private int zeroBasedLayerNr;

    private Guid parentObjectId;

    private bool visible;

    public LayerTreeNode(string text, int layerNr, Guid parentId)
        : base(text, null)
    {
        ZeroBasedLayerNr = layerNr;
        FParentObjectId = parentId;
        base.FIcon1 = new FTreeListObjects.FTreeIcon(() =>
        {
            // The image is chosen each time the delegate runs, so it follows FVisible without
            // rebuilding the icon.
            if (FVisible)
            {
                return IconCache.GetIcon(typeof(TargetIcon), null);
            }

            return IconCache.GetIcon(typeof(CircleDrawer), null);
        }, GetLabel, ToggleVisibility, LocalizedStrings.ResourceText1182(), null);
        base.FTreeIcons.Add(base.FIcon1);
    }

    public int ZeroBasedLayerNr
    {
        get
        {
            return zeroBasedLayerNr;
        }
        set
        {
            zeroBasedLayerNr = value;
        }
    }

    public Guid FParentObjectId
    {
        get
        {
            return parentObjectId;
        }
        set
        {
            parentObjectId = value;
        }
    }

    public bool FVisible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    public string GetLabel()
    {
        string prefix = EncodedStringTable.LookupString(-2032610721);
        bool isVisible = FVisible;
        // bool.ToString yields "True" or "False", so the label is the prefix followed by one of
        // those.
        return prefix + isVisible.ToString();
    }

    public void ToggleVisibility()
    {
        PrintJob job = SceneState.extraObjects.FirstOrDefault(IsParentJob);
        // With no matching job the flag is left unchanged too.
        if (job != null)
        {
            FVisible = !FVisible;
            job.BeginSlice(ZeroBasedLayerNr);
            SceneState.objectSelection.CommitSelection();
            SceneState.RefreshSlicing();
            MessageBus.GetInstance().Publish(new OptionFlags());
        }
    }

    private bool IsParentJob(PrintJob job)
    {
        return job.GetJobId() == FParentObjectId;
    }
}
