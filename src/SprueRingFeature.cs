/*
 * Builds and maintains a ring of support lines. For each base point it creates a base node and an
 * outer node offset from the points' centroid, links each pair with a straight line, and joins all
 * the outer nodes with one circular line around the centroid. Serialization writes the base state
 * (skipped when SerializationHelper.PropertiesOnly is set) plus a depth value for zero own
 * properties. A settings change rescales the existing base and outer nodes to the new diameters.
 */
using System.Linq;

[FileType(FCore.io.FTypes.FSprueRing)]
internal sealed partial class SprueRingFeature : AttachedLineObject, ISerializableSettings
{
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.PropertiesOnly)
            base.Serialize(writer);

        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.PropertiesOnly)
            base.Deserialize(reader);

        SerializationHelper.LoadDepth(reader);
    }

    public short PropertyCount { get { return 0; } }

    public SprueRingFeature Duplicate()
    {
        return (SprueRingFeature)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        SprueRingFeature copy = (SprueRingFeature)base.CopyState();
        copy.SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    public void BuildRingGeometry(System.Collections.Generic.List<Vector33> basePoints)
    {
        // Clears the nodes and lines from any earlier build, so repeated calls rebuild the ring
        // instead of adding to it.
        ResetLists();

        var settings = (FCore.objects.FSprueRingSettings)GetSettings();

        // Half the outer diameter is the distance each outer node is placed from the centroid
        // along its direction.
        var centerZ = 0.5f * settings.RingOuterDiameter;
        // The centroid averages each coordinate separately. An empty basePoints list makes
        // Enumerable.Average throw InvalidOperationException.
        var center = new Vector33(basePoints.Average(x => x.X), basePoints.Average(x => x.Y), basePoints.Average(x => x.Z));

        var points = new System.Collections.Generic.List<SupportNode>();

        foreach (var p in basePoints)
        {
            var pa = new SupportNode(GetOwner(), 
                                     EndKind.LINE_POINT_BASE, 
                                     p, 
                                     settings.DiameterObject, 
                                     0, 
                                     Anchor.LINE_POINT_TEMPLATE_USER_DEFINED, 
                                     1.0f);

            // Offsets the centroid by (p - center).Norm() scaled by centerZ, so each outer node
            // lies on the line from the centroid toward its base point.
            var pe = (p - center).Norm() * centerZ + center;

            var pae = new SupportNode(GetOwner(),
                                      EndKind.LINE_POINT_RADIUS,
                                      pe,
                                      settings.DiameterEnd,
                                      0, 
                                      Anchor.LINE_POINT_TEMPLATE_USER_DEFINED, 
                                      1.0f);

            // Only the outer nodes are collected for the circle, while the base nodes are reached
            // through the straight lines.
            points.Add(pae);

            NodeLine2 linea = new NodeLine2(LinkKind.LINETYPE_LINE, pa, pae, -1f, ConnectionFlags.SMOOTHING_PATCH_G0);

            AddJoint(linea);
        }

        {
            // One circle joint through every outer node, centred on the centroid, is added after
            // all the straight lines.
            var ucirc = new NodeLine2(LinkKind.LINETYPE_CIRCLE_ROTATION, points, 5f, ConnectionFlags.TRIANGLE_TO_STL, center);

            AddJoint(ucirc);
        }
    }

    public override void OnSettingsChanged(FCore.objects.FAttachedObjectSettings newSettings)
    {
        var settings = (FCore.objects.FSprueRingSettings)newSettings;

        SetSettings(settings);

        var points = GetSegments();

        // Base nodes are scaled to DiameterObject and outer nodes to DiameterEnd, matching the
        // diameters used in BuildRingGeometry. The boolean flag is true for base nodes and false
        // for outer nodes.
        foreach (var point in points.Where(x => x.GetKind() == EndKind.LINE_POINT_BASE))
            point.ScaleToHeight(settings.DiameterObject, true);

        foreach (var point in GetSegments().Where(x => x.GetKind() == EndKind.LINE_POINT_RADIUS))
            point.ScaleToHeight(settings.DiameterEnd, false);
    }
}
