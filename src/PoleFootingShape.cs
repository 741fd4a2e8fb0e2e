/*
 * Support object that adds no fields of its own to the settings format and builds a support's
 * footing: a top circle and a bottom circle joined by one beam. The results are appended to the
 * caller's lists.
 */
using System.Collections.Generic;
using FCore.objects;

#nullable disable

[FileType(FCore.io.FTypes.FSupportBasic)]
internal sealed class PoleFootingShape : AttachedLineObject, ISerializableSettings
{
  /// <summary>
  /// Zero, so ApplyDepth records that this type writes no fields beyond the base.
  /// </summary>
  public short PropertyCount => 0;

  public void Serialize(SettingsWriter writer)
  {
    // Base fields are written only outside the user version, and Deserialize makes the same check
    // so reads stay in step with writes.
    if (!SerializationHelper.IsUserVersion)
      base.Serialize(writer);
    SerializationHelper.ApplyDepth(writer, this.PropertyCount);
  }

  public void Deserialize(IValueReader reader)
  {
    if (!SerializationHelper.IsUserVersion)
      base.Deserialize(reader);
    SerializationHelper.LoadDepth(reader);
  }

  public PoleFootingShape CloneShape()
  {
    return (PoleFootingShape) this.CopyState();
  }

  protected override ObjectCopy CopyState()
  {
    PoleFootingShape copy = (PoleFootingShape) base.CopyState();
    // The clone is given the result of GetCopy() on this object's settings.
    copy.SetSettings(this.GetSettings().GetCopy());
    return copy;
  }

  public static void BuildFootingGeometry(
    ref Vector33 cuboidStartPoint,
    ref Vector33 cuboidDirection,
    FSupportBasicSettings data,
    ObjectGroup support,
    List<StructuralMember> footPolygons,
    List<NodeLine> robotBeams,
    List<BraceElement> supports)
  {
    SupportLattice bridgesStripes = support.FindAttachedObject(EdgeLayer.Bridges);
    // Taken before the start point moves, so the bottom circle keeps the original x and y;
    // FootHeight 4 and angle 1 give z = 3.
    Vector33 vector3d = new Vector33(cuboidStartPoint.x, cuboidStartPoint.y, data.FootHeight / 2f + support.GetAngle());
    // Because the point is passed by ref, the caller also sees it moved by TipContactDepth along
    // Vector33.Direction, and the top circle sits there.
    cuboidStartPoint += data.TipContactDepth * Vector33.Direction;
    StructuralMember fpolygon1 = new StructuralMember(AxisMode.TOP_CIRCLE, ref cuboidStartPoint, data.DiameterTop);
    StructuralMember fpolygon2 = new StructuralMember(ElementKind.BOTTOM_CIRCLE, AxisMode.NONE, ref vector3d, data.DiameterFootBottom, data.DiameterFootTop);
    NodeLine simplifiedLine = new NodeLine(BeamKind.DIAMETER_GRADIENT_BOTTOM, fpolygon1, fpolygon2, new float?(data.TipBeamDiameter), new float?(data.DiameterBottom));
    // The beam is tied to bridge beams only when the support has some.
    if (bridgesStripes != null && bridgesStripes.GetBeams().Count > 0)
      LabelLayout.PlaceLabelPair(simplifiedLine, bridgesStripes.GetBeams(), supports, null, null, null, null, null, null, null);
    // Results are only appended, and the lists are never cleared.
    footPolygons.Add(fpolygon1);
    footPolygons.Add(fpolygon2);
    robotBeams.Add(simplifiedLine);
  }
}
