using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Shared steps of the manual support tools (single, basic, lattice, tree, internal): the points
/// picked so far, building into a part's support lattice as one undo step, and the hover lines.
/// </summary>
internal static class ManualSupportTools
{
    /// <summary>The points picked with the current place tool (position, surface normal, part).</summary>
    public static List<HelperTip> Picks()
    {
        return AppStartup.GetMainWindow().SceneView.grid3D.items;
    }

    /// <summary>The part of the first pick, or null when nothing is picked.</summary>
    public static ObjectGroup PickedPart()
    {
        List<HelperTip> picks = Picks();
        return picks == null || picks.Count == 0 ? null : picks.First().Target;
    }

    /// <summary>
    /// Lets build add members, beams and braces for the part; what it adds goes into the part's
    /// support lattice (made when the part has none) through the undo history as one step.
    /// </summary>
    public static void BuildInto(ObjectGroup part, Action<ExportBatch> build)
    {
        if (part == null)
        {
            return;
        }
        CompositeGroup changes = new CompositeGroup();
        SupportLattice lattice = part.EnsureAttachedObject(changes);
        ExportBatch batch = new ExportBatch(lattice, null, null, null, false);
        build(batch);
        if (batch.HasContent())
        {
            changes.AddChild(batch);
        }
        SceneState.undoHistory.RunStep(changes, false);
    }

    /// <summary>
    /// Gives a new sprue or support object its part, its own copy of the settings (as the single
    /// sprue's and the twin tools' objects keep) and name before its geometry is built, and returns it.
    /// </summary>
    public static T Prepare<T>(T item, ObjectGroup part, FAttachedObjectSettings settings, string name) where T : AttachedLineObject
    {
        // The empty constructor (the file reader's) leaves the node and link lists unset.
        item.SetSegments(new List<SupportNode>());
        item.SetJoints(new List<NodeLine2>());
        item.SetOwner(part);
        item.SetSettings(settings.CreateInstance());
        item.Name = name;
        return item;
    }

    /// <summary>Adds the object to its part through the undo history.</summary>
    public static void Add(AttachedObjectGroup item)
    {
        SceneState.undoHistory.RunStep(new ObjectTracker(item.GetOwner(), item), false);
    }

    public static void DrawLine(Vector33 from, Vector33 to)
    {
        AppStartup.GetMainWindow().SceneView.AddNodeLine(from, to, SceneState.GetSettings().NodeLineColor, 2f);
    }

    /// <summary>The column a support from the hovered point would take straight down to the part's floor.</summary>
    public static void DrawColumn(ItemSlot slot)
    {
        if (slot == null || slot.Item == null)
        {
            return;
        }
        DrawLine(slot.Source, new Vector33(slot.Source.X, slot.Source.Y, slot.Item.GetAngle()));
    }

    /// <summary>
    /// With live support help on and points already picked, shows how the hovered point would join
    /// them: the hub the points meet at, linked to every point and to the top.
    /// </summary>
    public static void DrawJoinPreview(ItemSlot slot)
    {
        if (slot == null || slot.Item == null || !SceneState.GetSettings().LiveSupportHelp || Picks() == null || Picks().Count == 0)
        {
            return;
        }
        List<Vector33> points = new List<Vector33> { slot.Source };
        points.AddRange(Picks().Select(p => p.Position));
        Tuple<Vector33, Vector33, List<Vector33>> split = SupportGenerator3.SplitSupportPoints(points);
        foreach (Vector33 point in split.Item3)
        {
            DrawLine(split.Item2, point);
        }
        DrawLine(split.Item2, split.Item1);
    }
}
