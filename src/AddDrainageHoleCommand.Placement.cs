using System;
using FCore.objects;

/// <summary>
/// The add-hole tool's handlers: a click on a part adds a drainage hole there, and hovering draws
/// the axis the hole would take.
/// </summary>
internal sealed partial class AddDrainageHoleCommand
{
    /// <summary>
    /// Adds a drainage hole at the clicked point (Start) along the surface normal (End): a
    /// cylinder from one outer diameter inside the part to half of it outside, inner diameter at
    /// the inside end and outer at the surface (DrainageHoleObject.OnSettingsChanged keeps them in
    /// step), with a copy of the settings in the tool's editor (SceneState.GetAttachedSettings: the
    /// support profile's when no editor is open, or when the editor follows a selected part's other
    /// attached objects and so holds another settings type). It goes through the undo history.
    /// </summary>
    public void OnHolePlaced(SliceInfo info)
    {
        if (info == null || info.Style == null)
        {
            return;
        }

        FDrainageHoleSettings settings = (FDrainageHoleSettings)(SceneState.GetAttachedSettings<FDrainageHoleSettings>() ?? SceneState.GetSupportProfile().DrainageHoleSettings).CreateInstance();
        Vector33 normal = info.End;
        if (normal.Length() == 0f)
        {
            normal = Vector33.UnitZ;
        }
        normal = normal.Normalized();

        float depth = Math.Max(Math.Max(settings.DiameterInside, settings.DiameterOutside), 0.1f);
        Vector33 inside = info.Start - normal * depth;
        Vector33 outside = info.Start + normal * (depth * 0.5f);
        CylinderPrimitive2 cylinder = new CylinderPrimitive2(SceneState.GetSettings().NodeColor, inside, settings.DiameterInside, outside, settings.DiameterOutside);

        DrainageHoleObject hole = new DrainageHoleObject(info.Style, settings, LocalizedStrings.AddHoleCaption());
        hole.GetMeshes().Add(cylinder);
        hole.InitializeShape();
        SceneState.undoHistory.InvokeActionToExecute(new ObjectTracker(info.Style, hole), false);
    }

    /// <summary>
    /// While the pointer is over a part, draws the hole axis from the hovered point (Source) along
    /// the surface normal (Destination), one outer diameter long (of the settings a click would place
    /// with: the tool's editor's, the profile's when it holds none).
    /// </summary>
    public static void OnSlotMessage(ItemSlot slot)
    {
        if (slot == null || slot.Item == null)
        {
            return;
        }

        float length = Math.Max((SceneState.GetAttachedSettings<FDrainageHoleSettings>() ?? SceneState.GetSupportProfile().DrainageHoleSettings).DiameterOutside, 0.1f);
        AppStartup.GetMainWindow().SceneView.AddNodeLine(slot.Source, slot.Source + slot.Destination * length, SceneState.GetSettings().NodeLineColor, 2f);
    }
}
