using System;
using FCore.objects;

/// <summary>
/// The drainage hole tool's handlers: a click on a part adds a hole there, and hovering shows where
/// the hole would go.
/// </summary>
sealed partial class DrainageHoleTool
{
    /// <summary>
    /// Adds a drainage hole where the part was clicked. The hole is a cylinder along the surface
    /// normal, from one outer diameter inside the part to half of it outside, with the inner
    /// diameter at the inside end and the outer one at the surface (as FileItem.OnSettingsChanged
    /// sets them). The settings are a copy of the support profile's drainage hole settings.
    /// </summary>
    public void OnDocumentLoaded(DocumentLoadedArgs args)
    {
        if (args == null || args.Model == null)
        {
            return;
        }

        FDrainageHoleSettings settings = (FDrainageHoleSettings)AppSettings.GetSupportProfile().DrainageHoleSettings.CreateInstance();
        Vector3 normal = args.SecondarySettings;
        if (normal.Length() == 0f)
        {
            normal = Vector3.UnitZ;
        }
        normal = normal.Normalized();

        float depth = Math.Max(Math.Max(settings.DiameterInside, settings.DiameterOutside), 0.1f);
        Vector3 inside = args.PrimarySettings - normal * depth;
        Vector3 outside = args.PrimarySettings + normal * (depth * 0.5f);
        CylinderMesh cylinder = new CylinderMesh(AppSettings.GetSettings().NodeColor, inside, settings.DiameterInside, outside, settings.DiameterOutside);

        FileItem hole = new FileItem(args.Model, cylinder, ResourceStrings2.GetDrainageHoleTitle(), settings);
        AppSettings.CommandRunner.Execute(new ModelCommand(args.Model, hole), false);
    }

    /// <summary>
    /// While the pointer is over a part, draws the axis the hole would take: from the hovered point
    /// along the surface normal, one outer diameter long.
    /// </summary>
    public static void OnPlacement(StlPlacement placement)
    {
        if (placement == null || placement.Mesh == null)
        {
            return;
        }

        FDrainageHoleSettings settings = AppSettings.GetSupportProfile().DrainageHoleSettings;
        float length = Math.Max(settings.DiameterOutside, 0.1f);
        AppHost.GetToolHost().workspace.DrawHelperLine(placement.position, placement.position + placement.offset * length, AppSettings.GetSettings().NodeLineColor, 2f);
    }
}
