/*
 * Starts mirroring supports across a plane, choosing one of two tools depending on whether the
 * scene holds any parts. In both cases the command is hidden and made read-only only when the tool
 * is accepted. ClearBusy, called back by the tool, lifts the read-only state but leaves the
 * command hidden.
 */
using System;
using FCore;

//---------------------------------------------------------------------------------------
[ToolbarHint(CommandCategory.Supports, "\r\nThe mirror command for supports allows you to mirror supports over a plane. The software will try to fix the supports as accurately \r\nas possible on the model.  \r\n", 0)]
internal sealed class MirrorSupportsCommand : ElementBase2
{
    public MirrorSupportsCommand() : base(EncodedStringTable.LookupString(-2032650988))
    {
        SetCategory(EncodedStringTable.LookupString(-2032446924));
        SetDescription(EncodedStringTable.LookupString(-2032446975));
        Priority = 1038;
        SetElementType(typeof(MirrorSupportsIcon));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }
    public override string GetTag() { return LocalizedStrings.LocalizedText134(); }
    public override string GetDescription() { return LocalizedStrings.LocalizedText135();}

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no part in the scene the window's parts' supports are mirrored: the window's plane
        // tool and its mirror panel (PlaneSelectionPanel), Enter running the panel's apply.
        if (SceneState.stlObjects.Count == 0)
        {
            PlacementTool tool = new PlacementTool(LocalizedStrings.LocalizedText136(), new Action(ClearBusy));
            if (AppSettings.SetTool(tool, false) && AppHost.ajpy().peh<PlaneSelectionPanel>())
            {
                SetHidden(true);
                SetReadOnly(true);
                ISceneNode node = AppHost.Locator.CreateNode(EncodedStringTable.LookupString(-2032650881), false);
                PlaneSelectionPanel panel = new PlaneSelectionPanel(node);
                tool.SetStartAction(panel.Release);
                AddEntry(panel, node);
            }
            // Returns in every case, so the cut-plane path below runs only when the scene has
            // parts.
            return;
        }
        // The cut-plane tool starts paused and busy.
        CutPlaneMode Dlg = new CutPlaneMode(LocalizedStrings.LocalizedText136(), new Action(ClearBusy));
        Dlg.SetIsPaused(true);
        Dlg.SetIsBusy(true);
        if (SceneState.SetTool(Dlg, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            // A new panel is built only when IsToolClosed reports the panel type closed, and only
            // then does Enter get the panel's TriggerSecondaryAction. Otherwise the tool is
            // installed with no enter action set here.
            if (AppStartup.GetMainWindow().IsToolClosed<MirrorSupportsPlanePanel>())
            {
                IToolItem plane_Params = AppStartup.dialogFactory.
                    CreateFileStore(EncodedStringTable.LookupString(-2032650881), false);
                MirrorSupportsPlanePanel Edit = new MirrorSupportsPlanePanel(plane_Params);
                Dlg.SetEnterAction(new Action(Edit.TriggerSecondaryAction));
                PlaceElement(Edit, plane_Params);
            }
        }
    }
    public void ClearBusy()
    {
        SetReadOnly(false);
    }
}
