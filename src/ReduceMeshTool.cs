/*
 * Registers the mesh-reduction command with its label, tooltip, item type and category, all read
 * from resource strings. Whenever the command changes, it adds a summary panel bound to a scene
 * node found by name, if the panel host allows one.
 */
using System;

[Image(SettingsPage.Mesh, "\r\nReducing your mesh speeds up further computation. Certainly for large meshes (50mb+) it might be usefull to reduce your mesh. You can choose to reduce by triangles or vertices. Dialog indicates how many triangle/vertices will be removed. The algorithm does this by minimizing the difference (error) between the new and old mesh.\r\n", 0)]
internal sealed class ReduceMeshTool : CommandBase
{
    public ReduceMeshTool()
      : base(ResourceStrings.GetString(1582522184))
    {
        SetLabel(ResourceStrings.GetString(1582533939));
        SetTooltip(ResourceStrings.GetString(1582440334));
        SetItemType(typeof(StaticCircleSketch));
        SetCategory(ResourceStrings2.MeshCategory());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings2.ReduceMeshTitle();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return ResourceStrings2.ReduceMeshDescription();
    }
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // When CanShow returns false, no node lookup happens and no entry is added.
        if (AppHost.GetPanels().CanShow<SummaryPanel>())
        {
            ISceneNode fNode = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582376504), false);
            SummaryPanel obj = new SummaryPanel(fNode);
            AddEntry(obj, fNode);
        }
    }
}
