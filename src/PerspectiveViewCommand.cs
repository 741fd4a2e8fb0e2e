/*
 * A view command whose change handler resets its options, marks itself read-only and switches the
 * scene to a default perspective camera. The camera state is written straight into SceneState, and
 * a notification is then published on MessageBus.
 */
using System;
using System.Runtime.CompilerServices;

[ToolbarHint(CommandCategory.View, "Switch the view to perspective view.", 0)]
internal sealed class PerspectiveViewCommand : SupportOptionsBase {
    public PerspectiveViewCommand() : base(EncodedStringTable.LookupString(-2032532419))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480337));
        SetDescription(EncodedStringTable.LookupString(-2032480337));
        SetElementType(typeof(ClockGlyph));
        SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F3 | FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        SetCompressed(true);
    }


    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0352();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0352();
    }

    /// <summary>
    /// Runs base handling first, then resets and locks the options. Passing two nulls selects the
    /// computed default camera.
    /// </summary>
    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        ResetOptions();
        SetReadOnly(true);
        SetPerspectiveView(default(System.Nullable<Vector33>), default(System.Nullable<Vector33>));
    }

    /// <summary>
    /// Does nothing when no machine is set. Zoom is reset to 1. An explicit position or target
    /// replaces the computed default.
    /// </summary>
    /// <summary>The name the focus command and the zoom dialog call (AppHost.camera, AppHost.ViewCamera).</summary>
    public void LookAt(System.Nullable<Vector33> position, System.Nullable<Vector33> target) => SetPerspectiveView(position, target);

    /// <summary>
    /// The default camera sits in front of the machine at three times its Y size, at the height of
    /// its Z size, and faces the origin with Z up. For example, SizeX 200, SizeY 100 and SizeZ 150
    /// give a camera at (0, -300, 150).
    /// </summary>
    public void SetPerspectiveView(System.Nullable<Vector33> position, System.Nullable<Vector33> target)
    {
        if (SceneState.GetMachine() == null) {
            return;
        }

        SceneState.viewMode = LayoutMode.Perspective;
        SceneState.zoom = 1f;
        SceneState.zoomTarget = 1f;
        SceneState.cameraPosition = new Vector33(0f, -3f * SceneState.GetMachine().SizeY, SceneState.GetMachine().SizeZ);
        // Machines deeper than they are wide are viewed from the -X side instead; SizeX 100 and
        // SizeY 200 give a camera at (-300, 0, SizeZ).
        if (SceneState.GetMachine().SizeY > SceneState.GetMachine().SizeX) {
            SceneState.cameraPosition = new Vector33(-3f * SceneState.GetMachine().SizeX, 0f, SceneState.GetMachine().SizeZ);
        }

        if (position.HasValue) {
            SceneState.cameraPosition = position.Value;
        }

        SceneState.cameraUp = Vector33.UnitZ;
        SceneState.cameraTarget = Vector33.Zero;
        if (target.HasValue) {
            SceneState.cameraTarget = target.Value;
        }

        // Published only after every camera field is set, so receivers see the complete new view.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, true, true, false, true));
    }
}
