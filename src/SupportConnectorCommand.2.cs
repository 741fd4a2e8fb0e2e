using System;
using System.Linq;
using System.Windows.Forms;
using FCore.pelleria;
using FCore.objects;

/// <summary>
/// Tool that joins supports to each other or to the part from two picked points.
/// </summary>
[Image(SettingsPage.Supports, "The support connector allows you to connect different support structures with themselves or with the part. \r\nClick 2 points on the part and/or the supports to complete the command. If new part connections are made the tip settings from the current support profile are taken.\r\nIf multiple supports are selected they will be joined into 1 object in the object tree under the part.", 0)]
internal sealed class SupportConnectorCommand : CommandBase3
{
    public SupportConnectorCommand()
        : base(ResourceStrings.GetString(1582378284))
    {
        SetCommandKey(ResourceStrings.GetString(1582538814));
        SetHelpKey(ResourceStrings.GetString(1582538814));
        SetPanelType(typeof(SupportConnectorPanel));
        SetLastCommand(lastCommand: true);
        SetSuppressPerspectiveMode(supressPerspectiveMode: true);
        SetIcon(ResourceStrings2.SupportConnectorIcon());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDisplayName()
    {
        return ResourceStrings2.SupportConnectorName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetToolTip()
    {
        return ResourceStrings2.SupportConnectorName();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Cleared so an earlier selection does not mix with the picked points.
        CommandRegistry.Selection.Clear();
        // Asks for exactly two points; the options and hint are shown only when picking started.
        if (AppSettings.StartPointPicking(new PointPickRequest(ResourceStrings2.SupportConnectorName(), ConnectSupports, ResetState, false, 2, true), false))
        {
            ShowOptions(show: true);
            ShowStatusHint(show: true);
        }
    }

    public void ResetState()
    {
        ShowStatusHint(show: false);
    }

    public void ConnectSupports()
    {
        // Runs only with both points picked; any other count does nothing and opens no batch.
        if (AppHost.GetActiveView().Viewport.PointPicker.PickedCount() != 2)
        {
            return;
        }
        // The batch groups all changes below; every path reaches EndBatch since nothing returns in
        // between.
        Profiler.BeginBatch();
        RenderContext model = AppHost.GetActiveView().Viewport.PointPicker.PickedPoints.First().Model;
        Vector3 firstPoint = AppHost.GetActiveView().Viewport.PointPicker.PickedPoints.First().Position;
        Mesh first = AppHost.GetActiveView().Viewport.PointPicker.PickedPoints.First().Mesh;
        Vector3 lastPoint = AppHost.GetActiveView().Viewport.PointPicker.PickedPoints.Last().Position;
        Mesh last = AppHost.GetActiveView().Viewport.PointPicker.PickedPoints.Last().Mesh;
        if (first == null && last == null)
        {
            CommandRegistry.Notifier.ShowNothingSelected();
        }
        else if (first != null && last != null)
        {
            if (model.FindOwner(first) is Bendable firstOwner && model.FindOwner(last) is Bendable lastOwner)
            {
                Bendable target = firstOwner;
                // The owner with more children receives the connection, so the larger structure
                // takes in the smaller one; ties go to the first pick.
                if (lastOwner.GetChildren().Count > firstOwner.GetChildren().Count)
                {
                    target = lastOwner;
                }
                // Different owners are swapped through history so the step can be undone; equal
                // ids skip it.
                if (firstOwner.Id != lastOwner.Id)
                {
                    SwapNodeCommand swap = new SwapNodeCommand(model, firstOwner, lastOwner);
                    AppSettings.History.Execute(swap, false);
                }
                target.ConnectMeshes(firstPoint, lastPoint, first, last);
            }
        }
        else if (last != null && first == null)
        {
            if (model.FindOwner(last) is Bendable lastOnly)
            {
                // Only the second point is on a mesh, so the first point is passed as the free
                // end.
                lastOnly.ConnectToMesh(firstPoint, lastPoint, last);
            }
        }
        else if (first != null && last == null && model.FindOwner(first) is Bendable firstOnly)
        {
            // Arguments reversed so the mesh point always comes second, matching the last-only
            // case.
            firstOnly.ConnectToMesh(lastPoint, firstPoint, first);
        }
        Profiler.EndBatch();
    }
}
