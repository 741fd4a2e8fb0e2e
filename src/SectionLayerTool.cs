/*
 * Command that, for every regular model, merges the leaf paths the model collects into one
 * FaceMesh coloured with the node line colour. Each merged mesh is placed in a new child item, and
 * a ModelCommand attaching that child to its model is added to one shared batch. The whole batch
 * is then pushed as one undo entry.
 */
using System;
using FCore.objects;

internal sealed class SectionLayerTool : CommandBase3
{
    public SectionLayerTool()
        : base(ResourceStrings.GetString(1582378427))
    {
        SetLabel(ResourceStrings.GetString(1582551925));
        SetTooltip(ResourceStrings.GetString(1582551925));
        SetItemType(typeof(MeshTool));
        SetCategory(ResourceStrings2.SectionLayers_Category());
    }

    public override string Code() => ResourceStrings2.SectionLayers_Name();

    public override string Description() => ResourceStrings2.SectionLayers_Name();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        SupportBatch batch = new SupportBatch();
        foreach (RenderContext model in AppSettings.GetRegularModels())
        {
            FaceMesh merged = FaceMesh.MergeMeshes(model.CollectLeafPaths(batch), AppSettings.GetSettings().NodeLineColor);
            ChildItem child = new ChildItem(model, new FAttachedObjectSettings(), ResourceStrings2.SectionLayer_Name());
            child.GetChildren().Add(merged);
            batch.Add(new ModelCommand(model, child));
        }
        // A single push makes the whole operation one undo step; with no regular models an empty
        // batch is still pushed.
        AppSettings.UndoStack.Push(batch, false);
    }
}
