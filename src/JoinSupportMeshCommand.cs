/*
 * A locked toolbar command whose label, tooltip, icon type, category and toolbar order all come
 * from resource strings. Each change event runs JoinSupportMesh, which either logs an error or
 * opens a MeshJoinDialog on the current regular models.
 */
using System;

[
    ImageAttribute
        (SettingsPage.Mesh, "With this command you can join an existing part mesh as a support mesh to another part. Select both part and support mesh and execute the command.", 0)
]
internal sealed class JoinSupportMeshCommand : CommandBase {
    public JoinSupportMeshCommand() : base(ResourceStrings.GetString(1582522104)) {
        AssignLabel(ResourceStrings.GetString(1582526943));
        AssignTooltip(ResourceStrings.GetString(1582526919));
        AssignItemType(typeof(JoinSupportMeshIcon));
        AssignCategory(ResourceStrings2.lcd());
        this.ToolbarOrder = 1158;
        IsLocked(true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code() {
        return ResourceStrings2.lrn();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescriptionText() {
        return ResourceStrings2.lro();
    }

    protected override void OnChanged(
        EventArgs e
        ) {
        base.OnChanged(e);
        // The base handler runs first, and the join then runs on every change, so the model-count
        // check is repeated each time.
        JoinSupportMesh();
    }

    //executes the command
    public void JoinSupportMesh() {
        // With fewer than two regular models, for example one, only the error is logged and no
        // dialog opens. The dialog needs two or more models to choose from.
        if (AppSettings.CountRegularModels() < 2) {
            AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(
                ResourceStrings2.mij() +
                ResourceStrings.GetString(
                    1582526955
                    )
                );
        } else {
            // The dialog gets the host window result and the current selection from GetRegularModels.
            new MeshJoinDialog(
                    AppHost
                        .Locator
                        .__n457240f10ed0bc2d6b24bf02(
                            ResourceStrings.GetString(1582526879),
                            true
                            ),
                    AppSettings.GetRegularModels()
                )
                .__na237b08343d77cf55d1a1ba0();
        }
    }
}
