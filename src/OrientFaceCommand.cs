/*
 * Lets the user pick a mesh face, then turns the mesh so that face points straight down and lowers
 * it until the face sits at Z zero. OnChanged registers a left-select action, and its hover
 * callback previews the surface normal as an overlay line. OnFaceSelected handles the pick, and
 * DisableOrientation runs when the action ends.
 */
using System;
using System.Linq;
using FCore.objects;


[Image(SettingsPage.Move,
                "The orient to face and zero command allows you to orient your object to a specific mesh face and place that face on the build platform instantly. Select the face to orient your object.  ",
                0)]
internal sealed class OrientFaceCommand : CommandBase
{


    public OrientFaceCommand() : base(ResourceStrings.GetString(1582376637))
    {
        SetToolTipName(ResourceStrings.GetString(1582434569));
        SetToolTipDescription(ResourceStrings.GetString(1582434569));
        CommandId = 1070;
        SetType(typeof(SetOrientFaceZeroIcon));
        SetCaption(ResourceStrings2.SetOrientZeroFace());
    }

    public override string Code()
    {
        return ResourceStrings2.SetOrientZeroFaceName();
    }

    public override string Description()
    {
        return ResourceStrings2.SetOrientZeroFaceToolTip();
    }

    protected override void OnChanged(EventArgs arg)
    {
        base.OnChanged(arg);

        // virtual overlay start event
        ActionState action = new ActionState(ResourceStrings2.SetOrientZeroFaceName(),
            new Action<DocumentLoadedArgs>(OnFaceSelected),
            new Action(DisableOrientation), true);

        action.SetMoving(new Action<SelectedEvent>((x) =>
        {
            Vector3 p1 = x.InteractionPoint - AppSettings.InView3DDVP;
            // The preview line scales with distance from InView3DDVP, so a point 200 units away
            // gives a 10-unit line. A non-default InView3DActiveLayer replaces this length with
            // View3DActiveLayer times 75.
            float length = p1.Length() / 20f;

            if (AppSettings.InView3DActiveLayer != default)
            {
                length = AppSettings.View3DActiveLayer * 75f;
            }
            Vector3 start = x.InteractionPoint;
            Vector3 p2 = start + x.InteractionNormal * length;
            AppHost.SelectManager().Overlay.DrawLine(start, p2, AppSettings.SettingNode().NodeColor, 2f);
            AppHost.SelectManager().Overlay.AddPrimitive(ViewRefresher.Line(start, p2, AppSettings.SettingNode().NodeColor));
        }));

        // The toggle is shown checked and sticky only if DoLeftSelect accepts the action.
        if (AppSettings.DoLeftSelect(action, false))
        {                    
            this.SetToggleChecked(true);
            this.SetToggleSticky(true);
        }
    }
    public void DisableOrientation()
    {
        SetToggleSticky(false);
    }


    public void OnFaceSelected(DocumentLoadedArgs e)
    {

        RenderContext selectedMesh = e.InteractionObject;

        Vector3 selectDpoint3f = e.HitNormal;

        // Meshes with a non-default mode are left untouched, as are meshes that fail the Profiler
        // check below.
        if (selectedMesh.GetMode() != default)
        {
            return;

        }

        if (!Profiler.IsAelementItemIsNotInBuilding(selectedMesh))
        {
            return;
        }
        AppHost.SelectManager()?.Overlay?.Clear();
        AppSettings.DrawFaceModSel = true;
        // Rotates about the primary box center, turning the hit normal onto (0, 0, -1), and sets
        // DrawFaceModSel true only for the duration of the change.
        selectedMesh.OrientFaceTo(selectDpoint3f, new Vector3(0f, 0f, -1f), selectedMesh.GetPrimaryBox().GetCenter());
        AppSettings.DrawFaceModSel = false;
        AppSettings.SetDrawFaceMod(false);

        AppSettings.DrawFaceModSel = true;
        // The height is measured after rotating, since the rotation moves the face. A centroid at
        // Z 12.5 gives an offset of -12.5, which places the face at zero.
        float height = selectedMesh.GetMeshes().First().CreateFace(e.Selection, selectedMesh.Id).GetCentroid().Z;
        selectedMesh.OffsetBy(0f, 0f, -height);
        AppSettings.DrawFaceModSel = false;
        AppSettings.SetDrawFaceMod(false);
    }
}
