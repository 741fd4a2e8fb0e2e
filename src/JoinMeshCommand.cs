using FCore;
using System;
using System.Windows.Forms;

[ToolbarHint(CommandCategory.Mesh, "With this command you can join an existing part mesh as a support mesh to another part. Select both part and support mesh and execute the command.", 0)]
internal sealed class JoinMeshCommand : ElementBase2
{
    public JoinMeshCommand() : base(EncodedStringTable.LookupString(-2032533073))
    {
        SetCategory(EncodedStringTable.LookupString(-2032524428));
        SetDescription(EncodedStringTable.LookupString(-2032524452));
        SetElementType(typeof(ArrowsIcon));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
        Priority = 1158;

        SetModified(true);
    }

    public override string GetTag() { return LocalizedStrings.ResourceText254(); }

    public override string GetDescription() { return LocalizedStrings.ResourceText255(); }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // Every change of this command starts a join attempt.
        JoinMesh();
    }

    /// <summary>
    /// A join needs two selected models, the part and the support mesh. With fewer, an error message
    /// is shown and nothing else happens.
    /// </summary>
    public void JoinMesh()
    {
        // Counted on the list the join dialog below is given (the AppHost layer's selected models).
        if (AppSettings.GetRegularModels().Count < 2)
        {
            AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText0652() + EncodedStringTable.LookupString(-2032524384));
            return;
        }
        else
        {
            // This method only opens a selection view over the active objects and changes no mesh
            // itself.
            // The join dialog of the support-mesh command, over the same selection (the regular models).
            MeshJoinDialog selectionView = new MeshJoinDialog(AppStartup.dialogFactory.CreateHost(EncodedStringTable.LookupString(-2032524364), true), AppSettings.GetRegularModels());
            selectionView.__na237b08343d77cf55d1a1ba0();
        }
    }
}
