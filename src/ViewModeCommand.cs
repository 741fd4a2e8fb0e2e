/*
 * Puts the generation tool into Preview mode. An active GenerationRequest is reused by switching
 * its mode. Otherwise a new Preview request is installed, and a ChangedMessage is registered on
 * the EventBus only when SetTool reports success.
 */
using FCore;
using System;

internal sealed class ViewModeCommand : CommandBase
{
    public ViewModeCommand() : base(ResourceStrings.GetString(1582375422))
    {
        SetLabel(ResourceStrings.GetString(1582534506));
        SetTooltip(ResourceStrings.GetString(1582534506));
        SetItemType(typeof(PolygonArrowDrawing));
        SetCategory(ResourceStrings2.ViewCategory());
    }

    public override String Code()
    {
            return ResourceStrings2.ViewMode();
        }




    public override string Description() => ResourceStrings2.ViewMode();

    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);
        if (AppSettings.IsToolOfType(typeof(GenerationRequest)))
        {
            ((GenerationRequest)AppSettings.activeTool).SetMode(GenerationMode.Preview);
            // Reusing the existing tool returns before any ChangedMessage is registered.
            return;
        }
        if (AppSettings.SetTool(new GenerationRequest(GenerationMode.Preview, null, null), false))
        {
            // Reached only when the new tool was accepted.
            EventBus.Instance().Register(new ChangedMessage(true, true, false, true, false, true));
        }
    }
}
