/*
 * Move command that hands control to a repeating placement tool, which is given OrientSelection
 * and Deactivate as callbacks. OrientSelection fits a plane through the points picked in the scene
 * view, turns the first picked part by that plane's normal, and then rearranges it, with each step
 * applied as a batched move.
 */
using FCore.objects;
using System;
using System.Linq;

[ToolbarHint(CommandCategory.Move, "The orient to plane command allows you to select 3 or more points on a part to align it to the plane closest to those points", 0)]
internal sealed class OrientToPlaneCommand : ElementBase2
{
    public OrientToPlaneCommand()
        : base(EncodedStringTable.LookupString(-2032533216))
    {
        SetCategory(EncodedStringTable.LookupString(-2032450748));
        SetDescription(EncodedStringTable.LookupString(-2032450748));
        SetElementType(typeof(PolylineRenderer));
        SetHelpText(LocalizedStrings.LocalizedText297());
        Priority = 1038;
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText301();
    }

    public override string GetDescription() => LocalizedStrings.LocalizedText302();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The command is hidden and made read-only only when the tool is accepted, and Deactivate
        // later clears read-only but not hidden.
        if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.LocalizedText152(), new Action(OrientSelection), new Action(Deactivate), true, 0, false), false))
        {
            SetHidden(true);
            SetReadOnly(true);
        }
    }

    public void Deactivate()
    {
        SetReadOnly(false);
    }

    public void OrientSelection()
    {
        // With no picks the method returns silently, while one or two picks show a warning, since
        // a plane needs three points.
        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() <= 0)
        {
            return;
        }

        if (AppStartup.GetMainWindow().SceneView.grid3D.Count() < 3)
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText3012());
            return;
        }

        // Only the target of the first pick is oriented, even if later picks lie on other parts.
        ObjectGroup first = AppStartup.GetMainWindow().SceneView.grid3D.items.First<HelperTip>().Target;
        // A part whose alignment is not Default resets the tool instead of being rotated.
        if (first.GetAlignment() != DisplayLayer.Default)
        {
            SceneState.ResetTool();
        }
        else if (SelectionHelper.TrySelectItem(first))
        {
            var source = AppStartup.GetMainWindow().SceneView.grid3D.items.Select((HelperTip a) => a.Position).ToList();
            LightRay? plane = CurveMath.FitPlane(source);
            if (plane.HasValue)
            {
                Vector33 sum = Vector33.Zero;
                AppStartup.GetMainWindow().SceneView.grid3D.items.ForEach((HelperTip a) => sum += a.Alignment);
                Vector33 normal = plane.Value.Direction();
                // When AngleBetween of the sum and the direction exceeds 90, the normal is flipped so it
                // points to the same side as the picks.
                if (MathUtil.AngleBetween(sum, plane.Value.Direction()) > 90f)
                {
                    normal = plane.Value.Direction() * -1f;
                }

                SelectionHelper.SetModeThree();
                SceneState.BatchUpdateActive = true;
                // The rotation targets the downward vector (0, 0, -1) about the centre of the
                // part's primary bounds.
                first.RotateToDirection(normal, new Vector33(0f, 0f, -1f), first.GetPrimaryBounds().GetCenter());
                // Batch mode is switched off before ApplyMoveGroup, and the same on, off and apply
                // pattern wraps ArrangeItems below.
                SceneState.BatchUpdateActive = false;
                SceneState.ApplyMoveGroup(false);
                SceneState.BatchUpdateActive = true;
                first.ArrangeItems(0f);
                SceneState.BatchUpdateActive = false;
                SceneState.ApplyMoveGroup(false);
            }

            // This runs even when no plane could be fitted, so the selection mode is restored
            // either way.
            SelectionHelper.SetModeOne();
        }
    }
}
