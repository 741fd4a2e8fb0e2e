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
        apyw(ItemKind3.Slc);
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
        BoundingBox bounds = new(qwm().First().GetBounds().GetMin(), qwm().First().GetBounds().GetMax());
        qwm().First().GetActiveTransform(false);
        bounds.TransformCorners(qwm().First().GetActiveTransform(false));
        apza(bounds);
        // The second box is given a copy so that moving one box does not move the other.
        apzc(bounds.Clone());
    }

    /// <summary>
    /// The same tool matrix is applied to both boxes so they stay in step.
    /// </summary>
    public override void ApplyTransformToBoxes(Matrix4 tool)
    {
        apyz().TransformCorners(tool);
        apzb().TransformCorners(tool);
    }

    public override Vector3 GetAverageSize()
    {
        return apyz().Center();
    }

    public override void Render()
    {
        // Meshes are only processed when aseh is set, because the geometry is not loaded with the
        // slices.
        if (aseh)
        {
            foreach (Mesh mesh in qwm())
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
        // The base data is handled only when akct is not set; this document's own part is always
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
