/*
 * Model item for the drainage-hole feature type. It keeps its first child, a CylinderMesh, sized
 * from the hole settings. Loading and reading call the base model unless
 * SerializationHelper.SuppressBase is set, then record depth with a property count of zero.
 * Cloning gives the clone the result of cloning the current settings. A settings change stores the
 * new settings and resizes the cylinder's two ends from the inside and outside diameters.
 */
using FCore.objects;
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FDrainageHole)]
internal sealed partial class FileItem : ChildItem, IModelProvider
{
    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

    public void LoadModel(IValueSetter setter)
    {
        if (!SerializationHelper.SuppressBase)
        {
            base.LoadModel(setter);
        }
        SerializationHelper.ApplyDepth(setter, PropertyCount);
    }

    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SuppressBase)
        {
            base.ReadModel(reader);
        }
        SerializationHelper.CaptureDepth(reader);
    }

    public FileItem CloneDrainageHole()
    {
        return (FileItem)CloneCore();
    }

    protected override EditableObject CloneCore()
    {
        FileItem clone = (FileItem)base.CloneCore();
        clone.SetSettings(GetSettings().Clone());
        return clone;
    }

    public override void ResetStyles()
    {
        // First() throws InvalidOperationException if the item has no children, so this must run
        // only after the mesh child exists.
        GetChildren().First().Style.SetTranslateFlags(false);
        GetChildren().First().Style.SetRotateFlags(true);
        GetChildren().First().Style.Hidden = true;
        GetChildren().First().Style.Reversed = true;
    }

    public override void OnSettingsChanged(FAttachedObjectSettings settings)
    {
        _ = (FDrainageHoleSettings)GetSettings();
        FDrainageHoleSettings holeSettings = (FDrainageHoleSettings)settings;
        SetSettings(holeSettings);

        CylinderMesh mesh = (CylinderMesh)GetChildren().First();
        // The lengths are radii. For example, an inside diameter of 10 gives a start length of 5,
        // and an outside diameter of 14 gives an end length of 7.
        mesh.SetStartLength(holeSettings.DiameterInside / 2f);
        mesh.SetEndLength(holeSettings.DiameterOutside / 2f);
    }
}
