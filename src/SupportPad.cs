using FCore.objects;

/// <summary>
/// Square pad under an object that joins its supports (base connector): Width wide, Height thick,
/// centred under the object on the build plate.
/// </summary>
[FileType(FTypes.FSupportBaseConnector)]
internal sealed class SupportPad : AttachedObjectGroup, ISerializableSettings
{
    public SupportPad(ObjectGroup owner, FSupportBaseConnectorSettings settings, string name)
        : base(owner, settings, name)
    {
        var min = owner.GetPrimaryBounds().GetMin();
        var max = owner.GetPrimaryBounds().GetMax();
        float floor = owner.GetAngle();
        float cx = (min.X + max.X) / 2f;
        float cy = (min.Y + max.Y) / 2f;
        GetMeshes().Add(new BoxShape(SceneState.GetSettings().NodeColor, new Vector33(cx, cy, floor), new Vector33(cx, cy, floor + settings.Height), settings.Width, settings.Width));
    }

    public SupportPad()
    {
    }

    /// <summary>Writes no properties of its own (AttachedObjectGroup.Serialize writes the base and settings).</summary>
    public short PropertyCount => 0;
}
