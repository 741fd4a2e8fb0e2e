/*
 * Command that switches the view to the bottom view. When triggered, it resets its options,
 * becomes read-only, and records LayoutMode.Bottom in SceneState. It then fits the main view to
 * the scene bounds along the negative Z axis.
 */
using System;

[ToolbarHint(CommandCategory.View, "Switch the view to bottom view.")]
internal sealed class SwitchToBottomViewCommand : SupportOptionsBase
{
    public SwitchToBottomViewCommand() : base(EncodedStringTable.LookupString(-2032532313))
    {
        this.SetCategory(EncodedStringTable.LookupString(-2032477466));
        this.SetDescription(EncodedStringTable.LookupString(-2032477466));
        // The shortcut is the combined flags Escape, A and Control.
        this.SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        this.SetElementType(typeof(BarcodeIconDrawing));
    }

    public override string GetTag()
    {
        return LocalizedStrings.BottomViewText();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.BottomViewText();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        this.ResetOptions();
        this.SetReadOnly(true);
        // viewMode is stored before the fit, so SceneState already reports the bottom layout when
        // FitToBounds runs.
        SceneState.viewMode = LayoutMode.Bottom;
        AppStartup.GetMainWindow().View.FitToBounds(-Vector33.UnitZ);
    }
}
