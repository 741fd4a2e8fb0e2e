using FCore.objects;
using System.Collections.Generic;
using System.Linq;

/// <summary>The AppHost layer's multi sprue 2 (its scene layer twin is SprueMultiTwoModel).</summary>
[CriticalFeature(FCore.io.FTypes.FSprueMulti2)]
internal sealed class SprueMultiTwoPart : Bendable, IModelProvider {
    public SprueMultiTwoPart() {
    }

    /// <summary>A multi sprue 2 of the model; it keeps its own copy of the settings. BuildSprueGeometry gives it its beams.</summary>
    public SprueMultiTwoPart(RenderContext model, FSprueMulti2Settings settings)
        : base(model, settings.Clone(), ResourceStrings2.MultiSettingsTitle(), true) {
    }

    /// <summary>
    /// Joins every object point through its own branch, to its junction DistanceJunction along its
    /// direction, to one middle node DistanceJunction2 past the junctions' centre along the averaged
    /// direction, then adds a tapered end a further Length beyond. An empty list makes Average throw.
    /// </summary>
    public void BuildSprueGeometry(List<Vector3> objectPoints, List<Vector3> directions) {
        ResetCollections();
        FSprueMulti2Settings settings = (FSprueMulti2Settings)GetSettings();
        List<Vector3> junctions = objectPoints.Select((p, i) => p + directions[i] * settings.DistanceJunction).ToList();
        Vector3 center = new Vector3(junctions.Average(p => p.X), junctions.Average(p => p.Y), junctions.Average(p => p.Z));
        Vector3 direction = new Vector3(directions.Average(v => v.X), directions.Average(v => v.Y), directions.Average(v => v.Z));
        Vector3 middlePoint = center + direction * settings.DistanceJunction2;
        Vector3 endPoint = middlePoint + direction * settings.Length;
        BeamNode middle = new BeamNode(GetModel(), SegmentKind.Middle, middlePoint, settings.DiameterJunction2, 0, AnchorKind.None, 1);
        for (int i = 0; i < objectPoints.Count; i++) {
            BeamNode objectNode = new BeamNode(GetModel(), SegmentKind.JustSprue, objectPoints[i], settings.DiameterObject, 0, AnchorKind.None, 1);
            BeamNode junction = new BeamNode(GetModel(), SegmentKind.Junction, junctions[i], settings.DiameterJunction, 0, AnchorKind.None, 1);
            AddSegment(new Connection(LinkKind.Doppel, objectNode, junction, -1, LinkMode.Auto));
            AddSegment(new Connection(LinkKind.Single, junction, middle, -1, LinkMode.Auto));
        }
        BeamNode endNode = new BeamNode(GetModel(), SegmentKind.End, endPoint, settings.DiameterEnd, 0, AnchorKind.None, 1);
        AddSegment(new Connection(LinkKind.Konus, middle, endNode, settings.DiameterMiddle, LinkMode.Fixed));
    }
}
