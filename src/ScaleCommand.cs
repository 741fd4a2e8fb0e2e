using System;

/// <summary>
/// The position toolbar's scale button (CommandRegistry.Scaling): opens the scale panel, ShrinkageScalePanel, on the window's
/// parts, under the name, captions and icon of the scene layer's ScaleTool (FW.cs), whose page works on SceneState's parts.
/// </summary>
internal sealed class ScaleCommand : CommandBase
{
    public ScaleCommand() : base(EncodedStringTable.LookupString(-2032532740))
    {
        SetLabel(EncodedStringTable.LookupString(-2032439809));
        SetTooltip(EncodedStringTable.LookupString(-2032439809));
        SetItemType(typeof(ScaleToolPanel));
        SetCategory(ResourceStrings2.MoveCategory());
    }

    public override string Code() => LocalizedStrings.LocalizedText2422();

    public override string Description() => LocalizedStrings.LocalizedText2422();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (AppHost.GetPanelHost().CanOpen<ShrinkageScalePanel>())
        {
            ISceneNode node = AppHost.SceneRoot.CreateNode(EncodedStringTable.LookupString(-2032439809), false);
            AddEntry(new ShrinkageScalePanel(node), node);
        }
    }
}
