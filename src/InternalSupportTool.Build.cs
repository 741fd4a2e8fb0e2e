using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The internal-support tool's handlers: Enter builds the tips and legs that hold a cavity from the
/// picked points, and hovering shows how the point under the pointer would join them.
/// </summary>
internal sealed partial class InternalSupportTool
{
    /// <summary>Builds the internal support from the picked points (positions and normals) with the internal settings in the tool's editor (SceneState.GetAttachedSettings; the profile's when it holds none).</summary>
    public void qby()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        ManualSupportTools.BuildInto(ManualSupportTools.PickedPart(), batch => TipLayoutBuilder.BuildTipLayout(picks.Select(p => p.Position).ToList(), picks.Select(p => p.Alignment).ToList(), SceneState.GetAttachedSettings<FCore.objects.FSupportInternalSettings>() ?? SceneState.GetSupportProfile().SupportInternalSetting, picks.First().Target, batch.Parts, batch.Supports, batch.Bases));
    }

    public static void DrawJoinPreview(ItemSlot slot) => ManualSupportTools.DrawJoinPreview(slot);
}
