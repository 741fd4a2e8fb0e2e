using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Handlers of the sprue place tools: each builds its sprue object from the points picked on a part
/// and adds it to that part as one undo step.
/// </summary>
internal sealed partial class SprueBarCommand
{
    /// <summary>A sprue bar along the picked points, its ends moved out along their normals.</summary>
    public void PlaceSprueBar()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        if (ManualSupportTools.PickedPart() == null)
        {
            return;
        }
        SprueBarBuilder bar = ManualSupportTools.Prepare(new SprueBarBuilder(), picks.First().Target, SceneState.GetSettings().SprueBarSettings, LocalizedStrings.LocalizedText1603());
        bar.BuildSprue(picks.Select(p => p.Position).ToList(), picks.Select(p => p.Alignment).ToList());
        ManualSupportTools.Add(bar);
    }
}

internal sealed partial class SprueReservoirPage
{
    /// <summary>A reservoir from the first picked point to the second.</summary>
    public void OnConfirmed()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        if (picks == null || picks.Count < 2 || picks[0].Target == null)
        {
            return;
        }
        SprueReservoirElement reservoir = ManualSupportTools.Prepare(new SprueReservoirElement(), picks[0].Target, SceneState.GetSettings().SprueReservoirInternalSettings, LocalizedStrings.LocalizedText1623());
        reservoir.BuildGeometry(picks[0].Position, picks[1].Position);
        ManualSupportTools.Add(reservoir);
    }
}

internal sealed partial class SprueSettingsPage
{
    /// <summary>
    /// A long sprue from the first picked point to the second, split into segments about two middle
    /// diameters long (at least one).
    /// </summary>
    public void ApplyTool()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        if (picks == null || picks.Count < 2 || picks[0].Target == null)
        {
            return;
        }
        FSprueLongSettings settings = SceneState.GetSettings().SprueLongSettings;
        int segments = SegmentCount((picks[1].Position - picks[0].Position).Length(), settings);
        SprueLongAttachment sprue = ManualSupportTools.Prepare(new SprueLongAttachment(), picks[0].Target, settings, LocalizedStrings.LocalizedText1643());
        sprue.BuildSprue(picks[0].Position, picks[1].Position, segments);
        ManualSupportTools.Add(sprue);
    }

    /// <summary>The segments of a long sprue of the given length: each about two middle diameters long, at least one.</summary>
    private static int SegmentCount(float length, FSprueLongSettings settings) => Math.Max(1, (int)Math.Ceiling(length / Math.Max(2f * settings.DiameterMiddle, 0.1f)));

    /// <summary>
    /// The window's long sprue: from the first pick on the window's part to the second, split as ApplyTool splits it, its
    /// ends at the object diameter and its inner nodes at the middle one, as one undo step.
    /// </summary>
    public void ApplyWindowTool()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        if (picks.Count < 2)
        {
            return;
        }
        RenderContext model = picks[0].Owner;
        FSprueLongSettings settings = (FSprueLongSettings)AppSettings.GetSettings().SprueLongSettings.CreateInstance();
        Vector3 step = picks[1].StartKind - picks[0].StartKind;
        int segments = SegmentCount(step.Length(), settings);
        Bendable sprue = new Bendable(model, settings, LocalizedStrings.LocalizedText1643(), true);
        BeamNode previous = new BeamNode(model, SegmentKind.Object, picks[0].StartKind, settings.DiameterObject, 0f, AnchorKind.None, 1f);
        for (int i = 1; i <= segments; i++)
        {
            BeamNode node = new BeamNode(model, i == segments ? SegmentKind.Object : SegmentKind.Middle, picks[0].StartKind + step * ((float)i / segments), i == segments ? settings.DiameterObject : settings.DiameterMiddle, 0f, AnchorKind.None, 1f);
            sprue.AddSegment(new Connection(LinkKind.Sprue, previous, node, -1f, LinkMode.Once));
            previous = node;
        }
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, sprue), false);
    }
}

internal sealed partial class SprueStarSettingsPlugin
{
    /// <summary>A sprue star joining the picked points at their centre.</summary>
    public void OnConfirmed()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        if (ManualSupportTools.PickedPart() == null)
        {
            return;
        }
        SprueStarPart star = ManualSupportTools.Prepare(new SprueStarPart(), picks.First().Target, SceneState.GetSettings().SprueStarInternalSettings, LocalizedStrings.LocalizedText1633());
        star.AddSegments(picks.Select(p => p.Position).ToList());
        ManualSupportTools.Add(star);
    }
}
