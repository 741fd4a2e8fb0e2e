using System;

/// <summary>
/// The single-support tool's handlers: a click on a part adds one single support there, and hovering
/// shows where its tip beam and column would go.
/// </summary>
internal sealed partial class AddSingleSupportCommand
{
    /// <summary>
    /// Builds one single support at the clicked point (Start) along the surface normal (End) with
    /// the single-support settings in the tool's editor (SceneState.GetAttachedSettings; the profile's
    /// when it holds none).
    /// </summary>
    public void BuildSupportAt(SliceInfo info)
    {
        if (info == null)
        {
            return;
        }
        Vector33 top = info.Start;
        Vector33 direction = info.End;
        ManualSupportTools.BuildInto(info.Style, batch => SingleSupport2.BuildSupport(ref top, ref direction, SceneState.GetAttachedSettings<FCore.objects.FSupportSingleSettings>() ?? SceneState.GetSupportProfile().SupportSingleSetting, info.Style, batch.Parts, batch.Supports, batch.Bases));
    }

    /// <summary>
    /// Draws the tip beam from the hovered point along the normal, one top-beam length long (of the
    /// settings a click would place with: the tool's editor's, the profile's when it holds none), and the
    /// column from its end down to the part's floor.
    /// </summary>
    public static void DrawSupportPreview(ItemSlot slot)
    {
        if (slot == null || slot.Item == null)
        {
            return;
        }
        Vector33 joint = slot.Source + slot.Destination.Normalized() * Math.Max((SceneState.GetAttachedSettings<FCore.objects.FSupportSingleSettings>() ?? SceneState.GetSupportProfile().SupportSingleSetting).TopBeamLength, 0.1f);
        ManualSupportTools.DrawLine(slot.Source, joint);
        ManualSupportTools.DrawLine(joint, new Vector33(joint.X, joint.Y, slot.Item.GetAngle()));
    }
}
