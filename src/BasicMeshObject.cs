[FileType(FCore.io.FTypes.FSupportBasicMesh)]
internal sealed partial class BasicMeshObject : AttachedObjectGroup, ISerializableSettings
{
    /// <summary>
    /// Always 0, and it is the count that Serialize hands to SerializationHelper.ApplyDepth.
    /// </summary>
    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

    public void Serialize(SettingsWriter pWriter)
    {
        // When SerializationHelper.SkipBase is set, the base class's data is left out, and
        // Deserialize checks the same flag before reading, so both sides follow one setting.
        if (!SerializationHelper.SkipBase)
        {
            base.Serialize(pWriter);
        }

        SerializationHelper.ApplyDepth(pWriter, PropertyCount);
    }

    public void Deserialize(IValueReader pReader)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.Deserialize(pReader);
        }

        SerializationHelper.LoadDepth(pReader);
    }

    public override void ResetGumballOptions()
    {
        foreach (MeshModel mesh in GetMeshes())
        {
            // SetAll(false) must come first, because running it after the six assignments would
            // clear them again; each mesh ends with only the three primary and three secondary
            // flags on.
            mesh.DisplayOptions.SetAll(false);
            mesh.DisplayOptions.PrimaryAll = true;
            mesh.DisplayOptions.PrimaryFirst = true;
            mesh.DisplayOptions.PrimarySecond = true;
            mesh.DisplayOptions.SecondaryAll = true;
            mesh.DisplayOptions.SecondaryFirst = true;
            mesh.DisplayOptions.SecondarySecond = true;
        }
    }

    public override void Translate(float pX, float pY, float pZ)
    {
        foreach (MeshModel mesh in GetMeshes())
        {
            // Each mesh from GetMeshes receives the same three values through ApplyScale.
            mesh.ApplyScale(pX, pY, pZ);
        }
    }

    public override void ScaleBy(float pX, float pY, float pZ, Vector33 pVector)
    {
        foreach (MeshModel mesh in GetMeshes())
        {
            mesh.ApplyTransform(pX, pY, pZ, pVector, false);
        }
    }
}
