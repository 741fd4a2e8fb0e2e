using System.Linq;
using FCore.io;

/// <summary>
/// Display Models based on slices.
/// When loaded, the geometry is not available, because to save calculation time.
/// </summary>
[CriticalFeature(FTypes.FSlcFileDisplay)]
internal sealed class SlcDocument : RenderContext, IModelProvider
{
    /// <summary>
    /// Both lists are created empty here, so the getters never return null after construction.
    /// </summary>
    public SlcDocument(string fileName)
        : base(fileName)
    {
        SetObjectNames(new());
        SetObjectItems(new());
        SetVertical(AppSettings.GetAppSettings().DisplayObjectNames);
        SetMode(ItemKind3.Slc);
    }

    private System.Collections.Generic.List<string> objectNames;

    /// <summary>
    /// CLI sections containing all models
    /// </summary>
    public System.Collections.Generic.List<string> GetObjectNames()
         
    {
        return objectNames;
    }

    /// <summary>
    /// CLI sections containing all models
    /// </summary>
    public void SetObjectNames(System.Collections.Generic.List<string> a) 
    {
        objectNames = a;
    }

    private System.Collections.Generic.List<ObjectReference> objectItems;

    /// <summary>
    /// CLI sections containing all models
    /// </summary>
    public System.Collections.Generic.List<ObjectReference>
        GetObjectItems() 
    {
        return objectItems;
    }

    /// <summary>
    /// CLI sections containing all models
    /// </summary>
    public void SetObjectItems(System.Collections.Generic.List<ObjectReference> a)
    {
        objectItems = a;
    }

    private float scaleValue;

    public float GetScaleValue()
        
    {
        return scaleValue;
    }

    public void SetScaleValue(float value) 
    {
        scaleValue = value;
    }

    /// <summary>
    /// The bounding box is built from the first mesh only, so this assumes at least one mesh; with
    /// none, First throws.
    /// </summary>
    public override void RefreshBoxes()
    {
        BoundingBox bounds = new(GetMeshList().First().GetBounds().GetMin(), GetMeshList().First().GetBounds().GetMax());
        GetMeshList().First().GetActiveTransform(false);
        bounds.TransformCorners(GetMeshList().First().GetActiveTransform(false));
        SetPrimaryBox(bounds);
        // The second box is given a copy so that moving one box does not move the other.
        SetSecondaryBox(bounds.Clone());
    }

    /// <summary>
    /// The same tool matrix is applied to both boxes so they stay in step.
    /// </summary>
    public override void ApplyTransformToBoxes(Matrix4 tool)
    {
        GetPrimaryBox().TransformCorners(tool);
        GetSecondaryBox().TransformCorners(tool);
    }

    public override Vector3 GetAverageSize()
    {
        return GetPrimaryBox().Center();
    }

    public override void Render()
    {
        // Meshes are only processed when IsShown is set, because the geometry is not loaded with the
        // slices.
        if (IsShown)
        {
            foreach (Mesh mesh in GetMeshList())
            {
                mesh.Render(default(SliceHeader?), null);
            }
        }
    }

    /// <summary>
    /// This type adds no stored properties of its own.
    /// </summary>
    public short PropertyCount => 0;

    public void LoadModel(IValueSetter setter)
    {
        // The base data is handled only when IsSymmetryCheck is not set; this document's own part is always
        // handled.
        if (!SerializationHelper.IsSymmetryCheck)
            base.LoadModel(setter);
        SerializationHelper.WriteDepthMarker(setter, PropertyCount);
    }

    public new void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.IsSymmetryCheck)
            base.ReadModel(reader);
        SerializationHelper.ReadDepthMarker(reader);
    }
}
