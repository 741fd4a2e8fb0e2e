/*
 * Runs a tool that builds one internal support from points picked on a model. OnChanged installs a
 * BatchSpawner wired to BuildInternalSupport on confirm, DisableSupportMode on exit and
 * HandleSelection on selection. It shows the tool and a settings editor only if
 * AppSettings.SetTool accepts the spawner. HandleSelection draws a live preview, and
 * BuildInternalSupport generates the beams and records an undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[ImageAttribute(SettingsPage.Supports, "The internal support can be used to support internal cavities. Select multiple points and press enter to generate the geometry.", 0)]
internal sealed partial class InternalSupportTool2 : CommandBase3
{
    public InternalSupportTool2() : base(ResourceStrings.GetString(1582378560))
    {
        SetLabel(ResourceStrings.GetString(1582540441));
        SetTooltip(ResourceStrings.GetString(1582540441));
        SetIsDirty(true);
        SetItemType(typeof(StandardFrameSet));
        SetCategory(ResourceStrings2.kll());
    }

    public override string Code()
    {
        return ResourceStrings2.kll();
    }

    public override string GetDescriptionText()
    {
        return ResourceStrings2.kll();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        BatchSpawner spawner = new BatchSpawner(ResourceStrings2.kll(), BuildInternalSupport, DisableSupportMode, true);
        spawner.SetSelectionHandler(HandleSelection);
        // If SetTool returns false, the tool is neither enabled, shown nor given a settings
        // editor.
        if (AppSettings.SetTool(spawner, false))
        {
            SetIsEnabled(true);
            IsVisible(true);
            ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor editor = new AttachedSettingsEditor(node, true, AppSettings.GetSupportProfile().SupportInternalSetting, false);
            AppHost.ajpy().peg(editor, node, true);
        }
    }

    /// <summary>
    /// Confirming the picks builds one internal support on the first picked model: the highest
    /// pick is its tip, the others its feet (at least two points), as one undoable command.
    /// </summary>
    public void BuildInternalSupport()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        if (picks.Count < 2)
        {
            return;
        }
        // The tip first, then the feet in descending height, as SplitSupportPoints orders them for the live help.
        List<ItemModel> points = picks.OrderByDescending(p => p.StartKind.Z).ToList();
        // Attached settings win, and the profile's SupportInternalSetting is the fallback when
        // none are attached.
        SupportGenerator3 support = new SupportGenerator3(picks[0].Owner, AppSettings.GetAttachedSettings<FCore.objects.FSupportInternalSettings>() ?? AppSettings.GetSupportProfile().SupportInternalSetting);
        // Example: picks at Z 5, 2 and 8 sort to 8, 5, 2, so the Z 8 pick gives both tip points
        // and the other two give the foot lists in that order.
        support.GenerateSupportBeams(points[0].StartKind, points[0].EndKind, points.Skip(1).Select(p => p.StartKind).ToList(), points.Skip(1).Select(p => p.EndKind).ToList());
        AppSettings.UndoHistory.AddStep(new ModelCommand(picks[0].Owner, support), false);
    }

    /// <summary>
    /// Returns early when live help is off or alvt() is 0. Otherwise the hovered position is put
    /// first, ahead of the start points of alvs, and the split is drawn as lines from Item2 to each
    /// Item3 point and to Item1, with a radius 1 dot at Item2.
    /// </summary>
    public void HandleSelection(StlPlacement placement)
    {
        if (!AppSettings.GetSettings().LiveSupportHelp)
        {
            return;
        }
        if (AppHost.ajpy().pdd.aabw.alvt() == 0)
        {
            return;
        }
        List<Vector3> points = new List<Vector3>() { placement.position };
        points.AddRange(((IEnumerable<ItemModel>)AppHost.ajpy().pdd.aabw.alvs).Select(item => item.StartKind).ToList());
        Tuple<Vector3, Vector3, List<Vector3>> split = SupportGenerator3.SplitSupportPoints(points);
        float radius = 1.0f;
        for (int i = 0; i < split.Item3.Count; i++)
        {
            AppHost.ajpy().pdd.aafu(split.Item2, split.Item3[i], AppSettings.GetSettings().NodeLineColor, 2f);
        }
        AppHost.ajpy().pdd.aafv(split.Item2, radius);
        AppHost.ajpy().pdd.aafu(split.Item2, split.Item1, AppSettings.GetSettings().NodeLineColor, 2f);
    }

    public void DisableSupportMode()
    {
        IsVisible(false);
    }
}
