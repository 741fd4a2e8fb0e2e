using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using ZalvaRa;

/// <summary>
/// The batch job of the nesting dialog (NestingJobPage): each checked part group is supported with
/// the support profile named on its row, then, unless the layout is off, all of them are laid out
/// on the plate (around the centre, or from the chosen origin). The steps run one after the other
/// on the job's thread; a cancel stops before the next step.
/// </summary>
internal sealed class NestingJob : BackgroundJob
{
    private readonly bool irregularShapes;
    private readonly List<NestItemSettings> items;
    private readonly bool layout;
    private readonly bool centre;
    private readonly float spacing;
    private readonly NestOrigin origin;
    private readonly float margin;

    /// <param name="irregularShapes">Nest by the parts' real footprint instead of their boxes.</param>
    /// <param name="items">The checked rows; each names its group, support profile and spacing.</param>
    /// <param name="layout">Lay the parts out on the plate after supporting them.</param>
    /// <param name="centre">Lay out around the plate centre (origin is then not used).</param>
    /// <param name="spacing">Least gap between parts in mm.</param>
    /// <param name="origin">Where the layout starts when not centred.</param>
    /// <param name="margin">Gap kept to the plate edge in mm when no nest area is set.</param>
    public NestingJob(bool irregularShapes, List<NestItemSettings> items, ExportContext2 done, LogCallback log,
        bool layout, bool centre, float spacing, NestOrigin origin, float margin)
        : base(done, log)
    {
        this.irregularShapes = irregularShapes;
        this.items = items ?? new List<NestItemSettings>();
        this.layout = layout;
        this.centre = centre;
        this.spacing = spacing;
        this.origin = origin;
        this.margin = margin;
    }

    protected override void Execute()
    {
        List<NestItemSettings> selected = items.Where(i => i.IsSelected && i.Group != null).ToList();
        int step = 0;
        foreach (NestItemSettings item in selected)
        {
            if (HasFailed())
                break;
            step++;
            GetContext()?.Invoke(item.Group.Label, step, selected.Count, item.ProfileName ?? string.Empty);
            SupportProfile profile = SceneState.GetMachine().supportprofiles.FirstOrDefault(p => p.SName == item.ProfileName);
            if (profile == null)
            {
                AddWarning(item.Group.Label + ": no support profile " + item.ProfileName);
                continue;
            }
            new SupportGenerator(GetContext(), null, new List<ObjectGroup> { item.Group }, profile).StartImmediate(true, true, true);
            // The layout places the part by its box, which must now take in its supports.
            item.Group.ResetDisplay();
        }

        if (layout && !HasFailed() && selected.Count > 0)
        {
            NestingSettings settings = new NestingSettings();
            // One gap serves every part: the widest of the job's spacing and the rows' own.
            settings.Margin = Math.Max(spacing, selected.Max(i => i.Distance));
            settings.Origin = centre ? NestOrigin.Center : origin;
            settings.IrregularShapeNesting = irregularShapes;
            settings.selectedParts = selected.Select(i => i.Group).ToList();
            settings.linkedCopies = new List<FCore.fobject.FLinkedCopy>();
            if (SceneState.GetNestAreas() != null && SceneState.GetNestAreas().Count > 0)
                settings.NestAreas.Add(NestAreaBuilder.ToPoints(SceneState.GetNestAreas()[0]));
            else
                settings.NestAreas.Add(NestAreaBuilder.ToPoints(NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), margin)));
            BackgroundJob nest = irregularShapes
                ? new IrregularNestingLayout(GetContext(), null, settings)
                : new NestingLayout(GetContext(), null, settings);
            nest.Start2(true);
        }

        isRunning = false;
        completionCallback?.Invoke(!HasFailed(), null);
    }
}
