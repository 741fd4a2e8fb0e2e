using System.Collections.Generic;

internal sealed partial class InternalPropsCommand
{
    /// <summary>
    /// Confirming two picks builds one internal prop between them (as its twin InternalPropSupport.BuildPropFromPicks):
    /// a contact tip at each point and a beam joining them, added to the first pick's part support
    /// lattice as one undo step, with the prop settings in the tool's editor (SceneState.GetAttachedSettings;
    /// the profile's when it holds none).
    /// </summary>
    public void BuildInternalProp()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        if (picks == null || picks.Count < 2 || picks[0].Target == null)
        {
            return;
        }
        ManualSupportTools.BuildInto(picks[0].Target, batch => SupportInternalPart.BuildInternalSupport(
            picks[0].Position, picks[0].Alignment, picks[1].Position, picks[1].Alignment,
            SceneState.GetAttachedSettings<FCore.objects.FSupportInternalPropSettings>() ?? SceneState.GetSupportProfile().SupportInternalPropSettings, picks[0].Target, batch.Parts, batch.Supports, batch.Bases));
    }
}
