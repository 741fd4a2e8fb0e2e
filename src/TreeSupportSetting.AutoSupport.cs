using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The tree-support tool's handlers: Enter builds one tree joining the picked points, and hovering
/// shows how the point under the pointer would join them (live support help).
/// </summary>
internal sealed partial class TreeSupportSetting
{
    /// <summary>Builds a support tree from the picked points (positions and normals) with the tree settings in the tool's editor (SceneState.GetAttachedSettings; the profile's when it holds none).</summary>
    public void StartAutoSupport()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        ManualSupportTools.BuildInto(ManualSupportTools.PickedPart(), batch => SupportTreeGenerator.BuildSupportTree(picks.Select(p => p.Position).ToList(), picks.Select(p => p.Alignment).ToList(), SceneState.GetAttachedSettings<FCore.objects.FSupportTreeSettings>() ?? SceneState.GetSupportProfile().SupportTreeSetting, picks.First().Target, batch.Parts, batch.Supports, batch.Bases));
    }

    public static void OnSlotSelected(ItemSlot slot) => ManualSupportTools.DrawJoinPreview(slot);
}
