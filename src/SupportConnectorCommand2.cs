/*
 * Connects two picked points on a part or its supports. Activating the command clears earlier
 * picks and installs a BatchSpawner tool, with ConnectSupports as the connecting callback and
 * ResetState to hide the command. ConnectSupports chooses a path by which picks carry a mesh. If
 * both do, a segment joins their owners; if one does, a beam segment is added to that owner; if
 * neither does, Profiler.WarnEmpty is called. All changes run between Profiler.Begin and
 * Profiler.End.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FCore.pelleria;
using FCore.objects;

[Image(SettingsPage.Supports, "The support connector allows you to connect different support structures with themselves or with the part. \r\nClick 2 points on the part and/or the supports to complete the command. If new part connections are made the tip settings from the current support profile are taken.\r\nIf multiple supports are selected they will be joined into 1 object in the object tree under the part.", 0)]
internal sealed class SupportConnectorCommand2 : CommandBase3
{
    public SupportConnectorCommand2()
        : base(ResourceStrings.GetString(1582378284))
    {
        SetCommandKey(ResourceStrings.GetString(1582538814));
        SetHelpKey(ResourceStrings.GetString(1582538814));
        SetIsDirty(true);
        SetSuppressPerspectiveMode(supressPerspectiveMode: true);
        SetIcon(ResourceStrings2.SupportConnectorIcon());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings2.SupportConnectorName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return ResourceStrings2.SupportConnectorName();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Cleared so earlier picked points do not mix with the new ones.
        AppHost.ajpy().pdd.ClearPickedPoints();
        // Asks for exactly two points on the part or its supports (the second runs the connection); the command is shown only when picking started.
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.SupportConnectorName(), ConnectSupports, ResetState, false, 2, true), false))
        {
            IsEnabled(true);
            IsVisible(true);
        }
    }

    /// <summary>
    /// Hides the command; it is passed to the picking tool as its second callback.
    /// </summary>
    public void ResetState()
    {
        IsVisible(false);
    }

    public void ConnectSupports()
    {
        // Runs only with both points picked; any other count does nothing and enters no busy state.
        List<ItemModel> picks = PickedSupportPoints.Get();
        if (picks.Count != 2)
        {
            return;
        }
        // The busy state brackets all changes below; every path reaches End since nothing returns in
        // between.
        Profiler.Begin();
        // The model is taken from the first pick only; the second pick's owner is not consulted.
        RenderContext model = picks.First().Owner;
        Vector3 firstPoint = picks.First().Position;
        Mesh first = picks.First().Style;
        Vector3 lastPoint = picks.Last().Position;
        Mesh last = picks.Last().Style;
        if (first == null && last == null)
        {
            Profiler.WarnEmpty();
        }
        else if (first != null && last != null)
        {
            // If either lookup does not yield a Bendable, nothing is added.
            if (model.FindChildByPath(first) is Bendable firstOwner && model.FindChildByPath(last) is Bendable lastOwner)
            {
                // The owner with more children gets the segment, and a tie keeps the first because
                // the test is strict. For example, owners with 3 and 5 children pick lastOwner,
                // and owners with 4 and 4 pick firstOwner.
                Bendable target = firstOwner;
                if (lastOwner.GetChildren().Count > firstOwner.GetChildren().Count)
                {
                    target = lastOwner;
                }
                // A swap through the history runs only when the two owners differ, and it runs
                // before the segment is added.
                if (firstOwner.Id != lastOwner.Id)
                {
                    SwapNodeCommand swap = new SwapNodeCommand(model, firstOwner, lastOwner);
                    AppSettings.History.Execute(swap, false);
                }
                target.AddSegmentBetween(firstPoint, lastPoint, first, last);
            }
        }
        else if (last != null && first == null)
        {
            if (model.FindChildByPath(last) is Bendable lastOnly)
            {
                // In both single-mesh cases the point whose pick carries the mesh is passed
                // second: here lastPoint, below firstPoint, with the other pick's point first.
                lastOnly.AddBeamSegment(firstPoint, lastPoint, last);
            }
        }
        else if (first != null && last == null && model.FindChildByPath(first) is Bendable firstOnly)
        {
            firstOnly.AddBeamSegment(lastPoint, firstPoint, first);
        }
        Profiler.End();
    }
}
