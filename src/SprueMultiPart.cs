/*
 * A multi-part sprue: beam nodes and connections built as a star. An arm runs from each object
 * point to one shared junction, and a fixed-width cross connection runs from the junction to an
 * end node. OnSettingsChanged reapplies the diameters from new settings to the existing nodes.
 * LoadModel and ReadModel must keep the same order, base data and then the depth marker, so that a
 * stored sprue reads back.
 */
using FCore.objects;
using System.Collections.Generic;
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FSprueMulti)]
internal sealed class SprueMultiPart : Bendable, IModelProvider {
    public SprueMultiPart() {
    }

    /// <summary>A multi-part sprue of the model; it keeps its own copy of the settings. BuildSprueGeometry gives it its beams.</summary>
    public SprueMultiPart(RenderContext model, FSprueMultiSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.SprueSettingsName(), true) {
    }

    public void LoadModel(IValueSetter setter) {
        // During a symmetry check the base data is neither written nor read. The depth marker
        // always is.
        if (!SerializationHelper.IsSymmetryCheck) {
            base.LoadModel(setter);
        }
        SerializationHelper.WriteDepthMarker(setter, PropertyCount);
    }
    public void ReadModel(IValueReader reader) {
        if (!SerializationHelper.IsSymmetryCheck) {
            base.ReadModel(reader);
        }
        SerializationHelper.ReadDepthMarker(reader);
    }
    public short PropertyCount { get { return 0; } }
    public SprueMultiPart DuplicateSelf() {
        return (SprueMultiPart)CreateCopy();
    }
    /// <summary>
    /// The copy gets its own copy of the settings. Later changes to the settings then do not reach
    /// the original.
    /// </summary>
    protected override EditableObject CloneCore() {
        SprueMultiPart copy = (SprueMultiPart)base.CloneCore();
        copy.StoreSettings(GetSettings().CreateCopy());
        return copy;
    }
    public void BuildSprueGeometry(List<Vector3> objectPoints, List<Vector3> directions) {
        // The collections are reset first, so calling this again rebuilds the sprue and does not
        // add to it. The Average calls need at least one point and one direction.
        ResetCollections();
        FSprueMultiSettings settings = (FSprueMultiSettings)GetSettings();
        float avgX = objectPoints.Average(p => p.X);
        float avgY = objectPoints.Average(p => p.Y);
        float avgZ = objectPoints.Average(p => p.Z);
        Vector3 center = new Vector3(avgX, avgY, avgZ);
        directions.ForEach(v => v.Normalized());
        Vector3 direction = new Vector3(
            directions.Average(v => v.X),
            directions.Average(v => v.Y),
            directions.Average(v => v.Z)
        );
        // The junction lies DistanceJunction along the mean direction from the mean point. The end
        // lies Length further along. For example, points (0,0,0) and (2,0,0), direction (0,0,1),
        // DistanceJunction 5 and Length 3 give junction (1,0,5) and end (1,0,8).
        Vector3 junctionPoint = center + direction * settings.DistanceJunction;
        Vector3 endPoint = junctionPoint + direction * settings.Length;
        BeamNode junction = new BeamNode(GetModel(), SegmentKind.Junction, junctionPoint, settings.DiameterJunction, 0, AnchorKind.None, 1);
        for (int i = 0; i < objectPoints.Count; i++) {
            BeamNode objectNode = new BeamNode(GetModel(), SegmentKind.JustSprue, objectPoints[i], settings.DiameterObject, 0, AnchorKind.None, 1);
            // Arms take width -1 with LinkMode.Auto. Only the middle link gets an explicit width,
            // DiameterMiddle, with LinkMode.Fixed.
            Connection arm = new Connection(LinkKind.Arms, objectNode, junction, -1, LinkMode.Auto);
            AppendSegment(arm);
        }
        BeamNode endNode = new BeamNode(GetModel(), SegmentKind.End, endPoint, settings.DiameterEnd, 0, AnchorKind.None, 1);
        Connection middle = new Connection(LinkKind.CrossConnections, junction, endNode, settings.DiameterMiddle, LinkMode.Fixed);
        AppendSegment(middle);
    }
    public override void OnSettingsChanged(FAttachedObjectSettings settings) {
        FSprueMultiSettings sprueSettings = (FSprueMultiSettings)settings;
        StoreSettings(sprueSettings);
        // Object nodes are resized with true and the junction and end nodes with false. The cross
        // connection gets DiameterMiddle at both of its ends.
        foreach (BeamNode node in GetNodes().Where(n => n.GetKind() == SegmentKind.JustSprue)) {
            node.ChangeDiameter(sprueSettings.DiameterObject, true);
        }
        GetNodes().Where(n => n.GetKind() == SegmentKind.Junction).FirstOrDefault().ChangeDiameter(sprueSettings.DiameterJunction, false);
        Connection cross = GetSegments().Where(c => c.GetOwner() == LinkKind.CrossConnections).FirstOrDefault();
        cross.ApplyWidth(true, sprueSettings.DiameterMiddle);
        cross.ApplyWidth(false, sprueSettings.DiameterMiddle);
        GetNodes().Where(n => n.GetKind() == SegmentKind.End).FirstOrDefault().ChangeDiameter(sprueSettings.DiameterEnd, false);
    }
}
