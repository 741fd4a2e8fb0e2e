using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The lattice-support tool's handlers: Enter builds one lattice through the picked points, and
/// hovering shows where the lattice column under the pointer would stand.
/// </summary>
internal sealed partial class LatticeSupportCommand
{
    /// <summary>Builds a lattice through the picked points (positions and normals) with the lattice settings in the tool's editor (SceneState.GetAttachedSettings; the profile's when it holds none).</summary>
    public void BuildLattice()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        ManualSupportTools.BuildInto(ManualSupportTools.PickedPart(), batch => FSupportLattice.GenerateLattice(picks.Select(p => p.Position).ToList(), picks.Select(p => p.Alignment).ToList(), SceneState.GetAttachedSettings<FCore.objects.FSupportLatticeSettings>() ?? SceneState.GetSupportProfile().SupportLatticeSetting, picks.First().Target, batch.Parts, batch.Supports, batch.Bases, null));
    }

    public static void DrawColumnPreview(ItemSlot slot) => ManualSupportTools.DrawColumn(slot);
}
