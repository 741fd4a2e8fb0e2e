/*
 * Builds a closed slab mesh from one triangle by offsetting it along its normal, defines a command
 * that installs a locked sketch tool for placing arrays of supports, and draws that command's icon
 * from unit-square coordinates. The mesh's geometry is fully rebuilt by SetTriangle, both when it
 * is constructed and on later calls.
 */
using SkiaSharp;
using System;

[CriticalFeature(FCore.io.FTypes.FThickTriangle)]
internal sealed class ThickTriangleElement : Mesh, IModelProvider
{
    public ThickTriangleElement(SKColor color, Vector3 a, Vector3 b, Vector3 c, float thickness, bool wantGizmoPoint = false, bool wantMoveGizmo = false) : base(
        AppSettings.ReserveNextId(8),
        color)
    {
        SetTriangle(a, b, c, thickness);
    }

    public new short PropertyCount 
    {
        get => 0; 
    }

    /// <summary>
    /// Common base data is read only when IsNoCommon is false; the depth step runs either way, with
    /// a property count of zero.
    /// </summary>
    public new void LoadModel(IValueSetter a)
    {
        if (!SerializationHelper.IsNoCommon)
        {
            base.LoadModel(a);
        }

        SerializationHelper.ApplyDepth(a, PropertyCount);
    }

    public new void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.IsNoCommon)
        {
            base.ReadModel(reader);
        }

        SerializationHelper.CaptureDepth(reader);
    }

    public WireBox CloneAsTriangle()
    {
        return (WireBox)CloneInternal();
    }

    protected override Mesh CloneInternal()
    {
        return (ThickTriangleElement)base.CloneInternal();
    }

    /// <summary>
    /// Makes a prism: vertices 0 to 2 are the triangle moved half the thickness along its unit
    /// normal, and vertices 3 to 5 are moved the same distance the other way. With thickness 2,
    /// each face lies 1 unit from the input plane.
    /// </summary>
    public void SetTriangle(Vector3 a, Vector3 b, Vector3 c, float thickness)
    {
        var x = new Vector3[6];
        SetVertices(x);
        var faces = new Triangle2[8];
        SetTriangles(faces);
        ClearTriangleLinks();
        Vector3 n = Vector3.Cross(b - a, c - a);
        Vector3 nth = n.Normalized() * thickness / 2f;
        GetVertices()[0] = a + nth;
        GetVertices()[1] = b + nth;
        GetVertices()[2] = c + nth;
        GetVertices()[3] = a - nth;
        GetVertices()[4] = b - nth;
        GetVertices()[5] = c - nth;

        // Face 0 is the top and face 1 is the bottom, with reversed winding so it points the other
        // way. The remaining six faces form two triangles per edge, covering sides b-c, c-a and
        // a-b in turn.
        GetTriangles()[0].VertexIndices = new GridIndex(0, 1, 2);
        GetTriangles()[1].VertexIndices = new GridIndex(3, 5, 4);
        GetTriangles()[2].VertexIndices = new GridIndex(1, 4, 2);
        GetTriangles()[3].VertexIndices = new GridIndex(2, 4, 5);
        GetTriangles()[4].VertexIndices = new GridIndex(2, 5, 3);
        GetTriangles()[5].VertexIndices = new GridIndex(0, 2, 3);
        GetTriangles()[6].VertexIndices = new GridIndex(3, 4, 1);
        GetTriangles()[7].VertexIndices = new GridIndex(3, 1, 0);
        // Runs after every index is assigned, so the normals reflect the new faces.
        RecomputeNormals();
    }
}
[Image(
    SettingsPage.Supports, 
    "With the array place command for supports you can quickly place new or multiply existing supports. "+
    "Select from the basic support types. You have the option to choose to distribute the copies over a line, "+
    "circle or crease of the part.", 0)]
internal sealed class SupportArrayCommand : CommandBase
{
    public SupportArrayCommand () : base(ResourceStrings.GetString(1582378645))
    {
        SetLabel(ResourceStrings.GetString(1582542492));
        SetTooltip(ResourceStrings.GetString(1582542468));
        SetItemType(typeof (ShapeLinesSample));
        SetCategory(ResourceStrings2.SupportsCategory());
    }

    public override string Code() => ResourceStrings2.ArraySupportCode();



    public override string Description() => ResourceStrings2.ArraySupportParameters();



    /// <summary>
    /// The command is enabled and shown only if the tool was accepted. A placement helper and its
    /// scene node are created only when that panel is registered.
    /// </summary>
    protected override void OnChanged (EventArgs e)
    {
      SketchTool tool = new (ResourceStrings2.ArraySupportCode(), new Action(OnCancel));
      tool.SetLocked (true);
      if (AppSettings.SetTool (tool, false))
      {
        IsEnabled(true);
        IsVisible(true);
        if (AppHost.GetPanels().HasPanel<SupportPlacementTool> ())
        {
          ISceneNode node = AppHost.Root.AddNode(ResourceStrings.GetString(1582378682), false);
          SupportPlacementTool m = new (node);
          // Starting the sketch tool releases the placement helper.
          tool.SetStartAction(new Action (m.Release));
          AddEntry (m, node);
        }
      }
    }
    /// <summary>
    /// Cancelling the tool only hides the command; it stays enabled.
    /// </summary>
    public void OnCancel ()
    {
      IsVisible(false);
    }
}
internal sealed class SupportIconDefinition : CanvasBase
{
    protected override void Execute()
    {
        // Fills the top half of the unit square in light gray. Two gray lines then form a bent
        // strut, and a line near the bottom in the foreground colour marks the base.
        DrawPolygon(
            new SKPoint[]
            {
                new SKPoint(0, 0),
                new SKPoint(0, .5f),
                new SKPoint(1, .5f),
                new SKPoint(1, 0),
            },
            SKColors.LightGray,
            false, 
            ResourceStrings.GetString(1582508818),
            1f);
        DrawLine(
            0.7f, 0.1f,
            0.35f, 0.5f, 
            SKColors.Gray, 3);
        DrawLine(
            0.35f, 0.5f,
            0.35f, 1f,
            SKColors.Gray, 3);
        DrawLine(
            0, 0.95f,
            0.7f, 0.95f,
            ForegroundColor(), 3);
    }
}
