using System;
using System.Linq;

using FCore.objects;

/// <summary>
/// Scene object for an SVG model; it adds no properties of its own, so PropertyCount is always
/// zero.
/// </summary>
[CriticalFeature(FCore.io.FTypes.FSvgFileDisplay)]
internal sealed class SvgFileObject : FCore.objects.RenderContext, IModelProvider
{
    public SvgFileObject(String filename) : base(filename)
    {
        SetVertical(AppSettings.GetAppSettings().DisplayObjectNames);
        SetMode(ItemKind3.Svg);

    }
    public short PropertyCount

    {
        get { return 0; }

    }

    /// <summary>
    /// The base state is written only when SerializationHelper.IsSymmetryCheck is false; the property count is
    /// written in both cases.
    /// </summary>
    public new void LoadModel(IValueSetter bw)
    {
        if (!SerializationHelper.IsSymmetryCheck)

            base.LoadModel(bw);

        SerializationHelper.WriteDepthMarker(bw, PropertyCount);
    }

    /// <summary>
    /// Mirrors LoadModel: base state is read only when SerializationHelper.IsSymmetryCheck is false, then the
    /// trailing part is always read.
    /// </summary>
    public new void ReadModel(IValueReader ms)
    {
        if (!SerializationHelper.IsSymmetryCheck)

            base.ReadModel(ms);

        SerializationHelper.ReadDepthMarker(ms);
    }


    public Vector3 GetGeometry()
    {
        return GetPrimaryBox().Center();
    }

    public override Vector3 GetAverageSize() => GetGeometry();

    /// <summary>
    /// Uses only the first mesh, so this throws if qwm() is empty; the box is taken from its min
    /// and max and moved by its GetActiveTransform(false) transform.
    /// </summary>
    public override void RefreshBoxes()
    {
        BoundingBox box = new BoundingBox(GetMeshList().First().GetBounds().GetMin(), GetMeshList().First().GetBounds().GetMax());
        box.TransformCorners(GetMeshList().First().GetActiveTransform(false));
        SetPrimaryBox(box);
        // The second box is a clone so that later transforms of one box do not move the other.
        SetSecondaryBox(box.Clone());
    }

    /// <summary>
    /// Both stored boxes are transformed in place by the same matrix.
    /// </summary>
    public override void ApplyTransformToBoxes(Matrix4 matrix)
    {
        BoundingBox ibb = GetPrimaryBox();
        ibb.TransformCorners(matrix);

        GetSecondaryBox().TransformCorners(matrix);
    }

    public override void Render()
    {
        // Meshes are processed only when IsShown is set, each with no slice header and a null second
        // argument.
        if (IsShown)
        {
            foreach (Mesh wsm in GetMeshList())

                wsm.Render(default(SliceHeader?), null);
        }
    }
}
