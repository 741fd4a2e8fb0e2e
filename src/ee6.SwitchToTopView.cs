using System;

[Image(SettingsPage.View, "Switch the view to top view.", 0)]
internal sealed class SwitchToTopView : CommandBase3
{
    public SwitchToTopView() : base(ResourceStrings.GetString(1582519237))
    {
        this.SetLabel(ResourceStrings.GetString(1582536170));
        this.SetTooltip(ResourceStrings.GetString(1582536170));
        this.SetItemType(typeof(TopViewItem));
        // The flags are OR-combined into one shortcut value, so all of them together form a single
        // binding.
        this.SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
    }

    public override string Code()
    {
        return ResourceStrings2.TopViewCode();
    }

    public override string Identifier()
    {
        return ResourceStrings2.TopViewCode();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        // All view state is set before the ChangedMessage is registered, so anything reacting to
        // it sees the top-view values.
        this.DisableSwitches();
        this.IsVisible(true);
        AppSettings.ViewMode = ShadingMode.Top;
        AppSettings.MinScale = 1f;
        AppSettings.DragStartPosition = Vector3.Zero2;
        // The pointer is placed at the selected machine's height on Z, directly above the origin.
        AppSettings.PointerPosition = new Vector3(0f, 0f, AppSettings.GetSelectedMachine().GetHeight());
        EventBus.Instance().Register(new ChangedMessage(true, false, true, true, false, true));
    }
}
