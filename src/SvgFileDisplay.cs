/*
 * Shows the meshes of an SVG file as one object group, taking its name display setting and its
 * layer from the scene when it is created. Its bounds come from the first mesh under that mesh's
 * render transform, and later matrices move only the bounds. Serialization writes the base group
 * data only outside the FCAD format, followed by a property header with zero properties.
 */
using System.Linq;

[FileType(FCore.io.FTypes.FSvgFileDisplay)]
internal sealed class SvgFileDisplay : FCore.objects.ObjectGroup, ISerializableSettings
{
    public SvgFileDisplay(string path) : base(path)
    {
        this.SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
        this.SetAlignment(DisplayLayer.Svg);
    }
    public short PropertyCount { get => 0; }

    public void Serialize(SettingsWriter serializer)
    {
        if (!SerializationHelper.IsFCADFormat)
            base.Serialize(serializer);
        SerializationHelper.ApplyDepth(serializer, PropertyCount);
    }

    public void Deserialize(IValueReader deserializer)
    {
        if (!SerializationHelper.IsFCADFormat)
            base.Deserialize(deserializer);
        SerializationHelper.LoadDepth(deserializer);
    }

    public override Vector33 GetOrigin()
    {
        return this.GetPrimaryBounds().GetCenter();
    }

    public override void ResetDisplay()
    {
        // Needs at least one mesh, because First throws on an empty sequence. The secondary box is
        // a clone, so the two bounds change independently.
        BoundingBox2 bBox = new(this.GetMeshes().First().GetBounds().GetMin(), this.GetMeshes().First().GetBounds().GetMax());
        bBox.Transform(this.GetMeshes().First().GetRenderTransform(false));
        this.SetPrimaryBounds(bBox);
        this.SetSecondaryBounds(bBox.Clone());
    }

    public override void ApplyMatrix(Matrix42 matrix)
    {
        // Only the two bounding boxes move; this method leaves the meshes as they are.
        this.GetPrimaryBounds().Transform(matrix);
        this.GetSecondaryBounds().Transform(matrix);
    }

    public override void Render()
    {
        // Each mesh renders with default options, and only while the group is visible.
        if (this.IsVisible)
        {
            foreach (MeshModel mesh in this.GetMeshes())
            {
                mesh.Render(default(DrawOptions?), null);
            }
        }
    }
}
