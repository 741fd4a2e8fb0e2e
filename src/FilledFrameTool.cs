/*
 * Defines a view tool that, when invoked, switches the scene's camera mode to FilledFrame, marks
 * itself read-only and publishes an OptionFlags message.
 */
using System;
using FCore.fservices;

[ToolbarHint(CommandCategory.View, "Filled frame: draws the mesh including all triangles.", 0)]
internal sealed class FilledFrameTool : ToolBase2
{
    public FilledFrameTool() : base(EncodedStringTable.LookupString(-2032532703))
    {
        SetCategory(EncodedStringTable.LookupString(-2032484730));
        SetDescription(EncodedStringTable.LookupString(-2032484730));
        SetElementType(typeof(CenteredIconOverlay));
        SetToolShortcut(KeyService.FKey.F7);
    }
    
    public override string GetDisplayName()
    {
        return LocalizedStrings.LocalizedText2032484730();
    }

    public override string GetHelpText()
    {
        return LocalizedStrings.LocalizedText2032484730();
    }

    protected override void OnInvoked(EventArgs args)
    {
        base.OnInvoked(args);
        
        // PrepareView runs before cameraMode is switched.
        PrepareView();
        
        SceneState.cameraMode = CameraModeKind.FilledFrame;
        
        SetReadOnly(true);

        // The six flags are positional; only the first and last are true.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }
}
