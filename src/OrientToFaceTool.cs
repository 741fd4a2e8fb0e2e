/*
 * Provides a move command that lets the user pick a mesh face and rotates the model so that face
 * points straight down. Activating the command registers a callback tool. While the user hovers,
 * ShowFaceNormal draws the face normal as a line; on confirmation OrientToFace rotates and
 * re-levels the model; when the tool ends, EndOrientMode hides the command.
 */
using System;
using System.Text;
using FCore.fservices;
using FCore.objects;


[ImageAttribute(SettingsPage.Move, "The orient to face button allows you to orient your object to a specific mesh face. Select the face to orient your object.  ", 0)]
internal sealed class OrientToFaceTool2 : CommandBase
{
    public OrientToFaceTool2() : base(ResourceStrings.GetString(1582521815))
    {
        SetLabel(ResourceStrings.GetString(1582434569));
        SetTooltip(ResourceStrings.GetString(1582434569));
        SetItemType(typeof(CurvedSupportIcon));
        SetCategory(ResourceStrings2.MoveCategory());
        SetShortCutKeys(KeyService.FKey.Escape | KeyService.FKey.F3 | KeyService.FKey.A | KeyService.FKey.Shift | KeyService.FKey.Control);
    }

    public override String Code()
    {
        return ResourceStrings2.OrientToFaceName();
    }

    public override String Description()
    {
        return ResourceStrings2.OrientToFaceName();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        CallbackItem plcf = new CallbackItem(ResourceStrings2.OrientToFaceFormTitle(), new Action<DocumentLoadedArgs>(this.OrientToFace), new Action(this.EndOrientMode), true);
        plcf.SetSelectionHandler(new Action<StlPlacement>(this.ShowFaceNormal));
        // The command only becomes active and visible when SetTool accepts the new tool.
        if (AppSettings.SetTool(plcf, false))
        {
            ActivateDuringDraw(true);
            IsVisible(true);
        }
    }

    private void ShowFaceNormal(StlPlacement placement)
    {
        Vector3 distance = placement.position - AppSettings.PointerPosition;
        float length = distance.Length() / 20f;
        // Any view mode other than 0 uses a fixed length of 75 times the model scale instead.
        if ((int)AppSettings.ViewMode != 0)
            length = AppSettings.ModelScale * 75f;
        Vector3 intersection = placement.position;
        Vector3 normal = placement.offset;

        AppHost.GetWorkspace().View.AddManipulationLine(intersection, intersection+normal * length, AppSettings.GetSettings().NodeColor, 2f);
        AppHost.GetWorkspace().View.SetNewManipulationButton(ViewRefresher.CreateToolTipObject(intersection, intersection+normal * length, AppSettings.GetSettings().NodeColor));

    }

    public void EndOrientMode()
    {
        IsVisible(false);
    }

    public void OrientToFace(DocumentLoadedArgs args)
    {
        RenderContext model = args.Model;
        Vector3 faceNormal = args.SecondarySettings;
        // Only models in mode 0 that the profiler marks as editable are changed.
        if ((int)model.GetMode() != 0)
            return;
        if (!Profiler.IsEditable(model))
            return;

        AppSettings.IsSliceEnabled = true;
        // Turns the model about its primary box center so the picked face normal matches (0, 0,
        // -1); IsSliceEnabled is set only while each change runs, and each change gets its own
        // workflow update.
        model.RotateToDirection(faceNormal, new Vector3(0f, 0f, -1f), model.GetPrimaryBox().GetCenter());
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);

        AppSettings.IsSliceEnabled = true;
        model.AdjustHeight(0f);
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
    }
}
