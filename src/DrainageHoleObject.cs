/*
 * A drainage-hole object in an attached group that serializes through the base class unless
 * SerializationHelper suppresses it, then always records a depth with zero own properties. Copies
 * take their settings from GetSettings().CreateInstance(). A settings change stores the new
 * settings and stretches the first model, cast to CylinderPrimitive2, to half the inner and outer
 * diameters.
 */
using System.Linq;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FDrainageHole)]
internal sealed partial class DrainageHoleObject : AttachedObjectGroup, ISerializableSettings
{
    /// <summary>
    /// Zero is the count handed to ApplyDepth, because this class writes no properties of its own.
    /// </summary>
    public short PropertyCount => 0;

    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.IsSuppressed)
            base.Serialize(writer);
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.IsSuppressed)
            base.Deserialize(reader);
        SerializationHelper.LoadDepth(reader);
    }

    public DrainageHoleObject Duplicate()
    {
        return (DrainageHoleObject)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        var copy = (DrainageHoleObject)base.CopyState();
        copy.SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    /// <summary>
    /// Only the first model's display options are set, and First() throws if the group has no
    /// models.
    /// </summary>
    public override void InitializeShape()
    {
        GetModels().First().DisplayOptions.SetPrimaryGroup(false);
        GetModels().First().DisplayOptions.SetSecondaryGroup(true);
        GetModels().First().DisplayOptions.ThirdFlag = true;
        GetModels().First().DisplayOptions.FourthFlag = true;
    }

    public override void OnSettingsChanged(FAttachedObjectSettings setting)
    {
        var set = (FDrainageHoleSettings)GetSettings();
        var oSet = (FDrainageHoleSettings)setting;
        SetSettings(oSet);
        var item = (CylinderPrimitive2)GetModels().First();
        // Diameters are halved into radii, so an inside diameter of 8 stretches the first segment
        // to 4.
        item.StretchFirstSegment(oSet.DiameterInside / 2f);
        item.StretchSecondSegment(oSet.DiameterOutside / 2f);
    }
}
