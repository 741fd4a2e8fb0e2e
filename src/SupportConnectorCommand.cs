/// <summary>
/// Runs a RepeatPlaceTool that calls ConnectSelected with the picked points and uses ReleaseLock as
/// its second callback. When the tool is accepted, the command hides and locks itself until that
/// callback runs. ConnectSelected joins the two picks through the SupportLattice attached to the
/// first pick's target part. If neither pick has a group id, it calls AppHost.lqw.qby() instead.
/// </summary>
[ToolbarHint(CommandCategory.Supports, "The support connector allows you to connect different support structures with themselves or with the part. \r\nClick 2 points on the part and/or the supports to complete the command. If new part connections are made the tip settings from the current support profile are taken.\r\nIf multiple supports are selected they will be joined into 1 object in the object tree under the part.", 0)]
internal sealed class SupportConnectorCommand : SupportOptionsBase
{
    public SupportConnectorCommand() : base(EncodedStringTable.LookupString(-2032650692))
    {
        SetCategory(EncodedStringTable.LookupString(-2032471659));
        SetDescription(EncodedStringTable.LookupString(-2032471659));
        SetElementType(typeof(GridLinesPattern));
        SetNotifying(true);
        SetModified(true);
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }

    public override string GetTag()
    {
        return LocalizedStrings.raf();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.raf();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        // AppHost.lpi is refreshed before the tool is created, whether or not the scene accepts
        // the tool.
        AppHost.lpi.Refresh();
        RepeatPlaceTool tool = new RepeatPlaceTool(LocalizedStrings.raf(), new System.Action(ConnectSelected), new System.Action(ReleaseLock), false, 2, true);
        if (SceneState.SetTool(tool, false))
        {
            SetHidden(true);
            SetReadOnly(true);
        }
    }

    public void ReleaseLock()
    {
        SetReadOnly(false);
    }

    /// <summary>
    /// Acts only when exactly two points are picked. The first and last entries of items are the two
    /// ends, and the target part is taken from the first pick. The early return skips both
    /// selection-mode changes.
    /// </summary>
    public void ConnectSelected()
    {
        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() != 2)
        {
            return;
        }
        SelectionHelper.SetModeThree();
        SupportLattice lattice;
        FCore.objects.ObjectGroup target = System.Linq.Enumerable.First(AppStartup.GetMainWindow().SceneView.grid3D.items).Target;
        Vector33 firstPosition = System.Linq.Enumerable.First(AppStartup.GetMainWindow().SceneView.grid3D.items).Position;
        System.Nullable<System.Guid> firstGroup = System.Linq.Enumerable.First(AppStartup.GetMainWindow().SceneView.grid3D.items).GroupId;
        Vector33 lastPosition = System.Linq.Enumerable.Last(AppStartup.GetMainWindow().SceneView.grid3D.items).Position;
        System.Nullable<System.Guid> lastGroup = System.Linq.Enumerable.Last(AppStartup.GetMainWindow().SceneView.grid3D.items).GroupId;
        // Only the case where both group ids are null takes this path. If just one is null, the
        // lattice route runs and passes the null through to CreateConnection.
        if (!firstGroup.HasValue && !lastGroup.HasValue)
        {
            AppHost.lqw.qby();
        }
        else
        {
            lattice = target.FindAttachedObject(EdgeLayer.Default);
            // Example: a first pick on a support (group set) and a last pick on the part (null)
            // connect through the default-layer lattice. If that lattice is missing, nothing is
            // created, but mode one is still restored.
            if (lattice != null)
            {
                lattice.CreateConnection(firstPosition, firstGroup, lastPosition, lastGroup);
            }
        }
        SelectionHelper.SetModeOne();
    }
}
