/*
 * Three toolbar command elements in the support category, each doing its work in OnChanged. The
 * lattice command installs a repeat-placement tool. Only if the scene accepts that tool does it
 * hide and lock itself and open an editor on the profile's lattice settings; the tool's second
 * callback unlocks it. The orientation command registers a handler that rotates imported objects
 * ±90° about Z and shifts them ±43 on X. The abstract options base clears read-only on seven host
 * elements.
 */
using System;

[ToolbarHint(CommandCategory.Supports, "The lattice support is handy when you want to create a strong but thin "
    + "support structure for large objects. Select multiple points and press enter to "
    + "create the geometry. The lattice support has some special options that need a bit "
    + "more explanation.\r\n\r\nAll sizes of the lattice can be edited.\r\nThe gridsize "
    + "regulates the distance between joints.\r\nThe diagonals checkbox determines if "
    + "shores are added in XY,X and Y direction or only in X and Y.\r\nThe alternating "
    + "checkbox determines if shores in X and Y direction are alternating. This saves you "
    + "a lot of material.\r\nIntersection checking and removal can be activated if you "
    + "would like an intersectioncheck to run after generation of the geometry.", 0)]
internal sealed partial class LatticeSupportCommand : ElementBase2
{
    public LatticeSupportCommand()
    : base(EncodedStringTable.LookupString(-2032650960))
    {
        SetCategory(EncodedStringTable.LookupString(-2032471114));
        SetDescription(EncodedStringTable.LookupString(-2032471114));
        SetNotifying(true);
        SetElementType(typeof(ShapeSetupA));
        SetHelpText(LocalizedStrings.rab());
    }
    public override string GetTag()
    {
        return LocalizedStrings.qzj();
    }
    public override string GetDescription()
    {
        return LocalizedStrings.qzj();
    }
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // BuildLattice and DeactivateLattice are passed as the tool's two callbacks, and
        // DrawColumnPreview is attached afterwards as its message action.
        RepeatPlaceTool tool = new RepeatPlaceTool(LocalizedStrings.qzj(), new Action(BuildLattice), new Action(DeactivateLattice), true, 0, false);
        tool.SetMessageAction(new Action<ItemSlot>(DrawColumnPreview));
        // When SetTool rejects the tool, the command stays visible and editable and no editor is
        // opened.
        if (SceneState.SetTool(tool, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem item = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor editor = new AttachedObjectEditor(item, true, SceneState.GetSupportProfile().SupportLatticeSetting);
            AppStartup.GetMainWindow().ActivateTool(editor, item, true);
        }
    }
    /// <summary>
    /// Clears the read-only lock that OnChanged set once the tool was accepted; without it the
    /// command would stay locked.
    /// </summary>
    public void DeactivateLattice()
    {
        SetReadOnly(false);
    }
}

internal sealed class SupportOrientationCommand : ElementBase2
{
    public SupportOrientationCommand()
    : base(EncodedStringTable.LookupString(-2032663921))
    {
        SetCategory(EncodedStringTable.LookupString(-2032663825));
        SetDescription(EncodedStringTable.LookupString(-2032663859));
        SetElementType(typeof(ShapeDemoPage));
        SetHelpText(LocalizedStrings.LocalizedText291());
    }
    public override string GetTag()
    {
        return LocalizedStrings.ResourceText149();
    }
    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText150();
    }
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // OrientImportedObjects is handed to AppHost.lne.osg as the callback that receives an
        // ImportOperation.
        AppHost.lne.osg(true, false, new Action<ImportOperation>(OrientImportedObjects));
    }
    private void OrientImportedObjects(ImportOperation operation)
    {
        // With no object list the handler returns before touching BatchUpdateActive, so no move
        // group is applied.
        if (operation.Objects == null)
        {
            return;
        }
        Matrix42 positiveTurn = Matrix42.CreateRotation(0f, 0f, 90f, Vector33.Zero) * Matrix42.CreateTranslation(43f, 0f, 0f);
        Matrix42 negativeTurn = Matrix42.CreateRotation(0f, 0f, -90f, Vector33.Zero) * Matrix42.CreateTranslation(-43f, 0f, 0f);
        Matrix42 transform = positiveTurn;
        // Parity of the scene's object count picks the turn: 3 objects gives the -90°/-43
        // transform, 2 or 4 keep +90°/+43.
        if (SceneState.stlObjects.Count % 2 != 0)
        {
            transform = Matrix42.CreateRotation(0f, 0f, -90f, Vector33.Zero) * Matrix42.CreateTranslation(-43f, 0f, 0f);
        }
        // Exactly two selected objects overrides parity. If the first scene object's bounds centre
        // has X > 0, the turn is -90°/-43. Otherwise, including X exactly 0, it is +90°/+43.
        if (SceneState.CountSelectedObjects() == 2)
        {
            if (SceneState.stlObjects[0].GetPrimaryBounds().GetCenter().X > 0f)
            {
                transform = negativeTurn;
            }
            else
            {
                transform = positiveTurn;
            }
        }
        // The flag is raised only for the transform loop and cleared before ApplyMoveGroup runs
        // once for all transformed objects.
        SceneState.BatchUpdateActive = true;
        for (int i = 0; i < operation.Objects.Count; i++)
        {
            operation.Objects[i].TransformAllShapes(transform);
        }
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
    }
}

/// <summary>
/// Derived options commands pass their name through to ElementBase2 and share the help text set
/// here.
/// </summary>
internal abstract class SupportOptionsBase : ElementBase2
{
    public SupportOptionsBase(string a)
    : base(a)
    {
        SetHelpText(LocalizedStrings.ResourceText1122());
    }
    /// <summary>
    /// Unlocks seven fixed AppHost elements; calling it when they are already editable changes
    /// nothing.
    /// </summary>
    public void ResetOptions()
    {
        AppHost.lou.SetReadOnly(false);
        AppHost.loy.SetReadOnly(false);
        AppHost.low.SetReadOnly(false);
        AppHost.loz.SetReadOnly(false);
        AppHost.lpa.SetReadOnly(false);
        AppHost.lov.SetReadOnly(false);
        AppHost.lox.SetReadOnly(false);
    }

    /// <summary>The name the slice start calls on the top view (AppHost.lou) before it slices.</summary>
    public void aeeo() => ResetOptions();
}
