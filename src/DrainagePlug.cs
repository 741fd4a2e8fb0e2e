/*
 * Object group with no properties of its own. Serialization calls the base class only while the
 * helper is disabled and always records depth. ConfigureDisplay pins and locks the first mesh.
 */
using System.Linq;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FDrainagePlug)]
internal sealed class DrainagePlug : AttachedObjectGroup, ISerializableSettings
{
    public override short PropertyCount
    {
        get { return 0; }
    }

    public override void Serialize(SettingsWriter c)
    {
        if (!SerializationHelper.Enabled)
        {
            base.Serialize(c);
        }
        // ApplyDepth runs whether or not the base wrote anything, with a property count of 0.
        // Deserialize mirrors this with LoadDepth, so both sides must change together.
        SerializationHelper.ApplyDepth(c, PropertyCount);
    }

    public override void Deserialize(IValueReader z)
    {
        if (!SerializationHelper.Enabled)
        {
            base.Deserialize(z);
        }
        SerializationHelper.LoadDepth(z);
    }

    public DrainagePlug CopyPlug()
    {
        return (DrainagePlug)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        var result = (DrainagePlug)base.CopyState();
        return result;
    }

    public override void ConfigureDisplay()
    {
        // First() throws on an empty mesh list, so this needs at least one mesh to exist.
        GetMeshes().First().DisplayOptions.SetSelectable(false);
        GetMeshes().First().DisplayOptions.Locked = true;
        GetMeshes().First().DisplayOptions.Pinned = true;
    }
}
