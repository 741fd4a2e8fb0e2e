/*
 * Starts a shape tool that gathers slice curves and, when the tool finishes, records one undoable
 * group with a PageBucket per gathered polyline. OnChanged installs the tool with ResetState and
 * Apply as its callbacks, and it makes the command read-only once SceneState accepts the tool.
 * ResetState makes the command editable again.
 */
using System;

[ToolbarHint(CommandCategory.SliceCurves, @"
        This command allows you to join slice curves to one part. If you have sliced parts like SLC,CLI,SVG this can be used to manipulate the sliced curves. 
", 0)]
sealed class JoinSliceCurvesCommand : ElementBase2
{
    ShapeToolBase curveTool;

    public JoinSliceCurvesCommand()
        : base("JoinSliceCurves")
    {
        SetCategory("Joins curves of sliced parts to larger groups.\r\n" + "Joins Slice Curves");
        SetDescription("Joins curves of sliced parts to larger groups.\r\n" + "Joins Slice Curves");
        Priority = 1186;
        SetHelpText(LocalizedStrings.LocalizedText0973());
        SetElementType(typeof(GridPainter));
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1662() + BuildBrandTag();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1672() + BuildBrandTagFormatted();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        curveTool = new ShapeToolBase(new Action(ResetState), new Action(Apply));
        if (SceneState.SetTool(curveTool, false))
            SetReadOnly(true);
    }

    public void Apply()
    {
        SceneState.ResetTool();
        CompositeGroup pd = new CompositeGroup();
        // curveTool is only assigned in OnChanged, so Apply relies on that having run first; each
        // polyline passes its part, Z and points into the new PageBucket.
        foreach (Polyline pe in curveTool.shapes)
        {
            PageBucket pf = new PageBucket(pe.Part, pe.Z, pe.Points);
            pd.AddChild(pf);
        }
        // When no polylines were gathered, nothing is added to the undo history.
        if (pd.HasChildren())
        {
            SceneState.undoHistory.AddItem(pd, false);
        }
    }

    public void ResetState()
    {
        SetReadOnly(false);
    }
}
