using FCore.objects;

/// <summary>
/// Base plate under the supports of an object: a slab on the build plate, Height thick, covering
/// the object's footprint grown by Offset (and ExtraOffset) on every side. Attached to the object
/// like its supports; support generation adds it when the profile's foot type is BasePlate.
/// </summary>
[FileType(FTypes.FSupportBaseplate)]
internal sealed class SupportRaft : AttachedObjectGroup, ISerializableSettings
{
    public SupportRaft(string name, ObjectGroup owner, FSupportBasePlateSetting settings)
        : base(owner, settings, name)
    {
        Build(owner, settings);
    }

    public SupportRaft()
    {
    }

    public void Build(ObjectGroup owner, FSupportBasePlateSetting settings)
    {
        GetMeshes().Clear();
        var min = owner.GetPrimaryBounds().GetMin();
        var max = owner.GetPrimaryBounds().GetMax();
        float grow = settings.Offset + settings.ExtraOffset;
        float floor = owner.GetAngle();
        float width = max.X - min.X + 2f * grow;
        float depth = max.Y - min.Y + 2f * grow;
        float cx = (min.X + max.X) / 2f;
        float cy = (min.Y + max.Y) / 2f;
        GetMeshes().Add(new BoxShape(SceneState.GetSettings().NodeColor, new Vector33(cx, cy, floor), new Vector33(cx, cy, floor + settings.Height), width, depth));
    }

    /// <summary>Writes no properties of its own (AttachedObjectGroup.Serialize writes the base and settings).</summary>
    public short PropertyCount => 0;
}
