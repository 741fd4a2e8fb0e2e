using System.Linq;
using System;
using FCore.objects;

namespace FCore.fobject;

/// <summary>
/// The EditableObject steps the linked copy fills in, each reaching the copy's own member of the
/// same role, and the selection flag under the name the copy uses.
/// </summary>
public sealed partial class FLinkedCopy
{
  /// <summary>Whether the copy is selected (marked).</summary>
  private Boolean Selected() => IsMarked();

  private void Selected(Boolean value) => SetMarked(value);

  /// <summary>The pick pass.</summary>
  public override void ReleaseResources() => PrintOutline();

  public override void ResetStyles() => ResetAppearance();

  public override Boolean ContainsMask(UInt32 mask) => MatchesPenIndex(mask);

  public override void Select(UInt32 mask) => OnSelected(mask);

  public override void Deselect(UInt32 mask) => OnDeselected(mask);

  /// <summary>
  /// A copy of an ObjectGroup-side part (the import batch makes these): linked by the part's Id and
  /// stored at the part's centre plus the offset, as the RenderContext constructor does; the
  /// part's angle is the weight, as for the part's copies of that design.
  /// </summary>
  public FLinkedCopy(ObjectGroup partToLink, Vector33 offset) : base(partToLink.Name)
  {
    SetLinkedId(partToLink.Id);
    Vector33 center = partToLink.GetSecondaryBounds().GetCenter() + offset;
    SetOffset(new Vector3(center.X, center.Y, center.Z));
    _stencilId = AppSettings.NextUniqueId(1);
    Visible = true;
    SetWeight(partToLink.GetAngle());
    GumballState = default;
    ResetAppearance();
  }

  /// <summary>
  /// The ObjectGroup-side part this copy links to (the scene part with the linked Id), for the
  /// writers that read parts as ObjectGroups; null when no such part is in the scene.
  /// </summary>
  public ObjectGroup GetSourceGroup() => SceneState.stlObjects.FirstOrDefault(group => group.Id == GetLinkedId());

  /// <summary>
  /// The copy's offset from the centre of that part (GetRelativeOffset measures from the RenderContext-side part,
  /// which an ObjectGroup-side copy has none of).
  /// </summary>
  public Vector33 GetGroupOffset() => new Vector33(GetOffset().X, GetOffset().Y, GetOffset().Z) - GetSourceGroup().GetSecondaryBounds().GetCenter();

  /// <summary>Volume of the linked part.</summary>
  public override Single GetTotalWidth() => GetLinkedLength();
}

/// <summary>
/// The copy in the ObjectGroup-side project stream (RenvatixFileV2.Save and ReadProject): the linked
/// copy's name as its base part (left out of the symmetry check, as base parts are), then the linked
/// part, the offset, the copy's own id and the weight, in the order Deserialize reads them.
/// </summary>
public sealed partial class FLinkedCopy : ISerializableSettings
{
  public void Serialize(SettingsWriter writer)
  {
    if (!SerializationHelper.SkipBaseProperties)
      writer.Write(Name);
    SerializationHelper.ApplyDepth(writer, PropertyCount);
    writer.Write(GetLinkedId());
    writer.Write(new Vector33(GetOffset().X, GetOffset().Y, GetOffset().Z));
    writer.Write(Id);
    writer.Write(GetWeight());
  }

  public void Deserialize(IValueReader reader)
  {
    if (!SerializationHelper.SkipBaseProperties)
      Name = reader.ReadString();
    SerializationHelper.LoadDepth(reader);
    SetLinkedId(reader.ReadGuid());
    Vector33 offset = reader.ReadVertex();
    SetOffset(new Vector3(offset.X, offset.Y, offset.Z));
    Id = reader.ReadGuid();
    SetWeight(reader.ReadFloat());
  }
}
