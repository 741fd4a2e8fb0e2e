/*
 * Registers the mesh repair command with its label, tooltip, MeshRepairAction item type and
 * category. Each change notification may add a repair view for the current mesh selection.
 */
using System;

[Image(SettingsPage.Mesh, "\r\nRepair your mesh with the automatic mesh repair. When using the software on windows 10 this runs locally. \r\nOn other operating systems cloud repair is used and internet connection is required to upload/download the model.\r\n\r\n", 0)]
sealed class MeshRepairTool : CommandBase
{
    public MeshRepairTool() : base(ResourceStrings.GetString(1582522152))
    {
        SetLabel(ResourceStrings.GetString(1582438740));
        SetTooltip(ResourceStrings.GetString(1582438727));
        SetItemType(typeof(MeshRepairAction));
        SetCategory(ResourceStrings2.MeshRepair());
    }

    public override string Code() => ResourceStrings2.MeshRepair();
    public override string Description() => ResourceStrings2.MeshRepairDescription();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        // Only when the active renderer reports HasMesh for RepairActionView is the selection
        // fetched and wrapped in a new RepairActionView, added as an entry with that selection.
        if (AppHost.GetActiveRenderer().HasMesh<RepairActionView>())
        {
            ISceneNode s = AppHost.MeshTrain.GetSelectedMeshes(ResourceStrings.GetString(1582531097), false);
            var wi = new RepairActionView(s);
            AddEntry(wi, s);
        }
    }
}
