using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// The lattice-support tool's handlers: Enter builds one lattice through the picked points, and
/// hovering shows where the lattice column under the pointer would stand.
/// </summary>
internal sealed partial class LatticeSupportCommand
{
    /// <summary>
    /// Builds a lattice support through the picked points (their positions and surface normals)
    /// with the profile's lattice settings, into the picked part's support lattice (made when the
    /// part has none), as one undo step. Nothing happens without picks.
    /// </summary>
    public void aemo()
    {
        List<HelperTip> picks = AppStartup.GetMainWindow().lza.ghn.alkz;
        if (picks == null || picks.Count == 0 || picks.First().Target == null)
        {
            return;
        }
        ObjectGroup target = picks.First().Target;
        CompositeGroup changes = new CompositeGroup();
        SupportLattice lattice = target.EnsureAttachedObject(changes);
        ExportBatch batch = new ExportBatch(lattice, null, null, null, false);
        FSupportLattice.GenerateLattice(picks.Select(p => p.Position).ToList(), picks.Select(p => p.Alignment).ToList(), SceneState.GetSupportProfile().SupportLatticeSetting, target, batch.Parts, batch.Supports, batch.Bases, null);
        if (batch.HasContent())
        {
            changes.AddChild(batch);
        }
        SceneState.undoHistory.mdn(changes, false);
    }

    /// <summary>While the pointer is over a part, draws the column from the hovered point down to the part's floor.</summary>
    public static void aemm(ItemSlot slot)
    {
        if (slot == null || slot.Item == null)
        {
            return;
        }
        Vector33 foot = new Vector33(slot.Source.X, slot.Source.Y, slot.Item.GetAngle());
        AppStartup.GetMainWindow().lza.AddNodeLine(slot.Source, foot, SceneState.GetSettings().NodeLineColor, 2f);
    }
}
