using System;
using FCore.objects;

/// <summary>
/// The single-support tool's handlers: a click on a part adds one single support there, and hovering
/// shows where its tip beam and column would go.
/// </summary>
internal sealed partial class AddSingleSupportCommand
{
    /// <summary>
    /// Builds one single support at the clicked point (Start) along the surface normal (End) with the
    /// profile's single-support settings, into the part's support lattice (made when the part has
    /// none), as one undo step.
    /// </summary>
    public void akdz(SliceInfo info)
    {
        if (info == null || info.Style == null)
        {
            return;
        }
        CompositeGroup changes = new CompositeGroup();
        SupportLattice lattice = info.Style.EnsureAttachedObject(changes);
        ExportBatch batch = new ExportBatch(lattice, null, null, null, false);
        Vector33 top = info.Start;
        Vector33 direction = info.End;
        SingleSupport2.BuildSupport(ref top, ref direction, SceneState.GetSupportProfile().SupportSingleSetting, info.Style, batch.Parts, batch.Supports, batch.Bases);
        if (batch.HasContent())
        {
            changes.AddChild(batch);
        }
        SceneState.undoHistory.mdn(changes, false);
    }

    /// <summary>
    /// While the pointer is over a part, draws the tip beam from the hovered point (Source) along the
    /// normal (Destination), one top-beam length long, and the column from its end down to the
    /// part's floor.
    /// </summary>
    public static void akdy(ItemSlot slot)
    {
        if (slot == null || slot.Item == null)
        {
            return;
        }
        FSupportSingleSettings settings = SceneState.GetSupportProfile().SupportSingleSetting;
        Vector33 joint = slot.Source + slot.Destination.Normalized() * Math.Max(settings.TopBeamLength, 0.1f);
        Vector33 foot = new Vector33(joint.X, joint.Y, slot.Item.GetAngle());
        AppStartup.GetMainWindow().lza.AddNodeLine(slot.Source, joint, SceneState.GetSettings().NodeLineColor, 2f);
        AppStartup.GetMainWindow().lza.AddNodeLine(joint, foot, SceneState.GetSettings().NodeLineColor, 2f);
    }
}
