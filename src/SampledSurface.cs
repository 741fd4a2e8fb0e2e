/*
 * A model item that keeps a list of mesh face indices plus several scalar and mode settings, and
 * draws those faces in one color through a CylinderMeshRenderer. The constructor takes the faces
 * and boundaries from a mesh region; RenderSurface builds the renderer's geometry from the mesh
 * while it lacks a main handle, then draws on each call. Serialize and Deserialize store the seven
 * settings in one fixed order after the base class data, and Dispose hands the renderer to
 * RenderQueue.
 */
using FCore.objects;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;
using FCore;

[FileType(FCore.io.FTypes.FNonCriticalSurface)]
sealed class SampledSurface : ModelItem, ISerializableSettings
{
    /// <summary>
    /// Backing fields do not match their accessor names: pointRadius goes through GetOffset,
    /// unusedPointRadius through GetSpacing, surfaceTriangles through GetPolygons, meshOffset
    /// through GetTolerance and colorByRelevance through IsSmoothed.
    /// </summary>
    private float pointRadius;
    private float unusedPointRadius;
    private List<int> pointIndices;
    private FCore.pelleria.PointSampling pointSampling;
    private List<List<HalfEdge>> surfaceTriangles;
    private float meshOffset;
    private bool colorByRelevance;
    /// <summary>
    /// Each instance owns its own renderer; CloneWithModel replaces it so a clone does not share
    /// it.
    /// </summary>
    private CylinderMeshRenderer visualSelectedVertices = new CylinderMeshRenderer(0.01f, "Param editor");


    /// <summary>
    /// Empty constructor needed for serialization when loading data
    /// </summary>
    public SampledSurface() { }

    public SampledSurface(string asstName, float radius, MeshModel.Region area, FCore.pelleria.PointSampling pSamp, ObjectGroup associatedMesh, float meshOffset, bool colourByRelevance) : base(asstName, SKColors.Salmon, associatedMesh)
    {
        // The region's area goes into the spacing setting and the meshOffset argument into the
        // tolerance setting; the polygon list must exist before ChainEdges receives it with the
        // region boundaries.
        SetIndices(area.GetFaceIds());
        SetOffset(radius);
        SetSpacing(area.Area);
        SetSampling(pSamp);
        SetSmoothed(colourByRelevance);
        SetTolerance(meshOffset);
        SetPolygons(new List<List<HalfEdge>>());
        ChainEdges(area.GetBoundaries().ToList(), GetPolygons());
    }

    public float GetOffset()
    {
        return pointRadius;
    }

    public void SetOffset(float value)
    {
        pointRadius = value;
    }

    public float GetSpacing()
    {
        return unusedPointRadius;
    }

    public void SetSpacing(float value)
    {
        unusedPointRadius = value;
    }

    public List<int> GetIndices()
    {
        return pointIndices;
    }

    public void SetIndices(List<int> value)
    {
        pointIndices = value;
    }

    public FCore.pelleria.PointSampling GetSampling()
    {
        return pointSampling;
    }

    public void SetSampling(FCore.pelleria.PointSampling value)
    {
        pointSampling = value;
    }

    public List<List<HalfEdge>> GetPolygons()
    {
        return surfaceTriangles;
    }

    public void SetPolygons(List<List<HalfEdge>> value)
    {
        surfaceTriangles = value;
    }

    public float GetTolerance()
    {
        return meshOffset;
    }

    public void SetTolerance(float value)
    {
        meshOffset = value;
    }

    public bool IsSmoothed()
    {
        return colorByRelevance;
    }

    public void SetSmoothed(bool value)
    {
        colorByRelevance = value;
    }

    /// <summary>
    /// Must equal the number of values Serialize writes after ApplyDepth, seven here.
    /// </summary>
    public short PropertyCount => 7;

    public void Serialize(SettingsWriter builder)
    {
        // Must call the overridden method in the base class to work
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Serialize(builder);
        }

        // Properties order ... MUST MATCH the properties count.
        SerializationHelper.ApplyDepth(builder, PropertyCount);
        // Deserialize reads these back with matching types in this exact order; the sampling enum
        // travels as an int.
        builder.Write(GetOffset());
        builder.Write(GetSpacing());
        builder.Write(GetIndices());
        builder.Write((int)GetSampling());
        builder.Write(GetPolygons());
        builder.Write(GetTolerance());
        builder.Write(IsSmoothed());
    }

    public void Deserialize(IValueReader deserializer)
    {
        // Must call the overridden method in the base class to work
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Deserialize(deserializer);
        }

        // Read properties order ... MUST MATCH the properties count.
        SerializationHelper.LoadDepth(deserializer);
        SetOffset(deserializer.ReadFloat());
        SetSpacing(deserializer.ReadFloat());
        SetIndices(deserializer.ReadInts());
        SetSampling((FCore.pelleria.PointSampling)deserializer.ReadInt());
        SetPolygons(deserializer.ReadLayerLists());
        SetTolerance(deserializer.ReadFloat());
        SetSmoothed(deserializer.ReadFlag());
    }

    public override ModelItem CloneWithModel(ObjectGroup newParent)
    {
        // MemberwiseClone copies references, so the index list is copied below to make it
        // independent, while the polygon lists stay shared with the original.
        var clone = (SampledSurface)this.MemberwiseClone();

        clone.SetIndices(new List<int>(GetIndices()));
        clone.visualSelectedVertices = new CylinderMeshRenderer(0.01f, EncodedStringTable.LookupString(-2032621142));

        clone.Model = newParent;

        return clone;
    }

    public override void DrawGeometry(

     MeshModel mesh,

     List<Node> nodes,

     float thickness,

     bool displayNormals,

     float normalsSize,

     bool useWindowing,

     float windowing,

     Vector33[] vertices,

     Vector33[] normals,
     float[] lineThickness = null,
     bool[] displayLines = null
     ) {

        // Ignores every argument except nodes, which goes to RemoveOwnedItems.
        RemoveOwnedItems(nodes);
    }

    public override bool ContainsFlag(uint aRenderFlags)
    {
        return ((IPickable)visualSelectedVertices).HasPick(aRenderFlags);
    }

    public override void RenderSurface(MeshModel mesh)
    {
        if (!GetVisible())
            return;


        // Geometry is built only while the renderer has no main handle, so later calls reuse it.
        if (!visualSelectedVertices.HasMainHandle())
        {
            // Three vertex slots per selected face and one normal per face: indices [7, 2] give
            // six vertices, face 7's corners in slots 0-2 and face 2's in slots 3-5, and two
            // normals.
            var renderVertices = new Vector33[this.GetIndices().Count * 3];
            var sourceNormals = new Vector33[this.GetIndices().Count];

            for (int i = 0; i < this.GetIndices().Count; i++)
            {
                int face = this.GetIndices()[i];

                sourceNormals[i] = mesh.GetTriangles()[face].FaceNormal;

                for (int s = 0; s < 3; s++)
                {
                    renderVertices[(i * 3) + s] = mesh.GetVertices()[mesh.GetTriangles()[face].Vertices[s]];
                }
            }

            visualSelectedVertices.SetGeometry(renderVertices, sourceNormals);
        }

        // The transform is refreshed on every call, even when drawing is skipped below.
        visualSelectedVertices.State = mesh.GetRenderTransform(false);


        // While the scene is busy the pick state is cleared and nothing is drawn.
        if (SceneState.isBusyFlag)
        {
            visualSelectedVertices.ClearPick();
            return;
        }

        // ResetState follows Draw so these material parameters are not left applied.
        ServiceRegistry.GetMaterials().ApplyParameters(mesh.GetRenderTransform(false), DrawingHelpers.ToNormalizedRgba(GetDiaplayColor()), false, false);
        visualSelectedVertices.Draw();
        ServiceRegistry.GetMaterials().ResetState();
    }

    private SKColor GetDiaplayColor()
   {
	        // Default green; a locked item takes the selection color, and hovering then shifts
	        // whichever color was chosen by 30 through OffsetChannels.
	        SKColor col = new SKColor(53, 228, 82);

        if (IsLocked()) {
		    col = SceneState.GetSettings().SelectionColor;
	    }

	    if (ContainsFlag(AppStartup.GetMainWindow().SceneView.HoveredId))
        {
		    col = DrawingHelpers.OffsetChannels(col, 30);
	    }
	    return col;
    }

    public override void Dispose()
    {
	    // The renderer is handed to RenderQueue rather than disposed here.
	    if (visualSelectedVertices != null)
            RenderQueue.Enqueue(visualSelectedVertices);
    }
}
