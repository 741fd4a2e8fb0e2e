using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// An object attached to a scene part (supports, lattices, drain holes, sprues, extra meshes):
/// it keeps its owner part, its settings and the meshes it is drawn with. Subclasses rebuild
/// their meshes in OnSettingsChanged / InitializeShape.
/// </summary>
public class AttachedObjectGroup : Bag, ISerializableSettings
{
    private ObjectGroup owner;
    private FAttachedObjectSettings settings;

    public AttachedObjectGroup()
    {
    }

    public AttachedObjectGroup(ObjectGroup owner, FAttachedObjectSettings settings, string name)
        : base(name)
    {
        this.owner = owner;
        this.settings = settings;
    }

    public ObjectGroup GetOwner() => owner;

    public void SetOwner(ObjectGroup value) => owner = value;

    public FAttachedObjectSettings GetSettings() => settings;

    public void SetSettings(FAttachedObjectSettings value) => settings = value;

    /// <summary>
    /// Takes new settings; subclasses rebuild their shape from them.
    /// </summary>
    public virtual void OnSettingsChanged(FAttachedObjectSettings newSettings)
    {
        settings = newSettings;
    }

    public virtual void ApplySettings(FAttachedObjectSettings newSettings)
    {
        OnSettingsChanged(newSettings);
    }

    /// <summary>
    /// Drain holes are cut from the part, not printed: they are the special kind that is left out
    /// of the printed meshes.
    /// </summary>
    public bool IsSpecialKind() => this is DrainageHoleObject;

    /// <summary>
    /// True for support structures (everything printed with the part except plain extra meshes).
    /// </summary>
    public bool IsSupport() => !IsSpecialKind() && !(this is BasicMeshObject);

    /// <summary>
    /// Volume of the meshes (mm3).
    /// </summary>
    public override float GetSourceDepth()
    {
        return GetMeshes().Sum(mesh => mesh.ComputeVolume());
    }

    /// <summary>
    /// Height moment of the meshes (volume times height), used for the print time estimate.
    /// </summary>
    public override float GetSourceHeight()
    {
        return GetMeshes().Sum(mesh => mesh.ComputeHeightMoment());
    }

    // The meshes under the names the attached objects use.

    public List<MeshModel> GetChildren() => GetMeshes();

    public List<MeshModel> GetGraphics() => GetMeshes();

    public void ClearChildren() => GetMeshes().Clear();

    /// <summary>
    /// Starts building new geometry: the old meshes are dropped.
    /// </summary>
    public void FBeginDraw()
    {
        foreach (MeshModel mesh in GetMeshes())
            mesh.ResetBuffers();
        GetMeshes().Clear();
    }

    private bool applyLinkedCopyChanges = true;

    public void SetApplyLinkedCopyChanges(bool value) => applyLinkedCopyChanges = value;

    public bool GetApplyLinkedCopyChanges() => applyLinkedCopyChanges;

    public AttachedObjectGroup Clone() => (AttachedObjectGroup)CopyState();

    /// <summary>
    /// The copy gets its own meshes (see Bag) and keeps owner and settings; subclasses replace the
    /// settings with their own copy.
    /// </summary>
    protected override ObjectCopy CopyState()
    {
        return base.CopyState();
    }

    // ----- serialization: base data first, then the settings -----

    /// <summary>
    /// Number of values AttachedObjectGroup itself writes after its depth marker (the settings).
    /// </summary>
    public override short PropertyCount => 1;

    public override void Serialize(SettingsWriter writer)
    {
        base.Serialize(writer);
        SerializationHelper.ApplyDepth(writer, 1);
        writer.Write<FAttachedObjectSettings>(settings);
    }

    public override void Deserialize(IValueReader reader)
    {
        base.Deserialize(reader);
        SerializationHelper.LoadDepth(reader);
        settings = reader.ReadComponent<FAttachedObjectSettings>();
    }

    // Older names of Deserialize used by some attached objects.

    public void Draw(IValueReader reader) => Deserialize(reader);

    public void LoadState(IValueReader reader) => Deserialize(reader);

    public void ReadFrom(IValueReader reader) => Deserialize(reader);

    public void WriteExtras(IValueReader reader) => Deserialize(reader);
}
