/*
 * Builds a node-and-link geometry that joins several attachment points to one shared stem.
 * BuildGeometry puts a node on each point and a junction node offset along that point's direction,
 * links each pair, and links every junction to one shared top node. The top node then runs by a
 * cone link to a bottom node. OnSettingsChanged resizes those nodes by kind and sets the cone's
 * width. Cloning copies the base state and gives the copy a settings instance of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[FileType(FCore.io.FTypes.FSprueMulti2)]
internal sealed partial class SprueMultiTwoModel : AttachedLineObject, ISerializableSettings
{
    /// <summary>
    /// Writes the base object's data unless test mode is on, then calls ApplyDepth with
    /// PropertyCount, which is 0. Deserialize reads in the same order, and the two must stay
    /// matched.
    /// </summary>
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.IsTestMode)
            base.Serialize(writer);
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.IsTestMode)
            base.Deserialize(reader);
        SerializationHelper.LoadDepth(reader);
    }

    public short PropertyCount => 0;

    public SprueMultiTwoModel CloneModel()
    {
        return (SprueMultiTwoModel)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        // The copy gets the result of CreateInstance on this object's settings rather than the
        // same settings reference.
        var res = (SprueMultiTwoModel)base.CopyState();
        res.SetSettings(GetSettings().CreateInstance());
        return res;
    }

    /// <summary>
    /// The two lists are paired by index, and dependDirections needs at least as many entries as
    /// dependPoints. With empty lists, Average throws InvalidOperationException.
    /// </summary>
    public void BuildGeometry(List<Vector33> dependPoints, List<Vector33> dependDirections)
    {
        ResetLists();
        //Berechnung der Anbindungen
        var settings = (FSprueMulti2Settings)GetSettings();
        dependDirections.ForEach(x => { x.AsEigenvektor(); });
        var inner = new List<Vector33>();
        for (var i = 0; i < dependPoints.Count; i++)
        {
            // For example, point (0,0,10) with direction (0,0,-1) and DistanceJunction 2 gives the
            // inner point (0,0,8).
            inner.Add(new Vector33(dependPoints[i] + settings.DistanceJunction * dependDirections[i]));
        }

        // newTop is the centroid of the inner points and newDown the plain average direction. For
        // example, inner points (0,0,8) and (4,0,8) give a top of (2,0,8); with both directions
        // (0,0,-1), DistanceJunction2 3 puts the middle at (2,0,5), and Length 10 puts the end at
        // (2,0,-5).
        var newTop = new Vector33(inner.Average(x => x.X), inner.Average(x => x.Y), inner.Average(x => x.Z));
        var newDown = new Vector33(dependDirections.Average(x => x.X), dependDirections.Average(x => x.Y),
            dependDirections.Average(x => x.Z));
        var newMiddle = newTop + newDown * settings.DistanceJunction2;
        var newEnd = newMiddle + newDown * settings.Length;
        // The shared top node sits at newMiddle, not newTop, and every junction links to it.
        var juncTop = new SupportNode(GetOwner(), EndKind.Single, newMiddle,
            settings.DiameterJunction2, 0f, Anchor.None, 1f);
        SupportNode juncInner;
        SupportNode juncJoin;
        NodeLine2 core;
        NodeLine2 juncEnd;
        // For each point, a Doppel node sits on the point and a Junction node on its inner point,
        // joined by a Doppel link, and the junction gets a Single link to the shared top.
        for (var i = 0; i < dependPoints.Count; i++)
        {
            juncInner = new SupportNode(GetOwner(), EndKind.Doppel, dependPoints[i],
                settings.DiameterObject, 0f, Anchor.None, 1f);
            juncJoin = new SupportNode(GetOwner(), EndKind.Junction, inner[i],
                settings.DiameterJunction, 0f, Anchor.None, 1f);
            core = new NodeLine2(LinkKind.Doppel, juncInner, juncJoin, -1f, ConnectionFlags.None);
            AddJoint(core);
            juncEnd = new NodeLine2(LinkKind.Single, juncJoin, juncTop, -1f, ConnectionFlags.None);
            AddJoint(juncEnd);
        }

        // The bottom node at newEnd closes the stem through the one Konus link, which has a fixed
        // width of DiameterMiddle.
        var juncMiddle = new SupportNode(GetOwner(), EndKind.Bottom, newEnd, settings.DiameterEnd, 0f, Anchor.None, 1f);
        var endParts = new NodeLine2(LinkKind.Konus, juncTop, juncMiddle, settings.DiameterMiddle, ConnectionFlags.FixedWidth);
        AddJoint(endParts);
    }

    /// <summary>
    /// Only resizes the existing nodes and the cone's width. Positions come from BuildGeometry
    /// alone, so changes to DistanceJunction, DistanceJunction2 or Length move nothing here.
    /// </summary>
    public override void OnSettingsChanged(FAttachedObjectSettings attObjectProps)
    {
        var settings = (FSprueMulti2Settings)attObjectProps;
        SetSettings(settings);
        var innerPoints = GetSegments();
        innerPoints.Where(x => x.GetKind() == EndKind.Doppel).ToList().ForEach(x => {x.ScaleToHeight(settings.DiameterObject, true); });
        GetSegments().Where(x => x.GetKind() == EndKind.Junction).ToList()
            .ForEach(x => {x.ScaleToHeight(settings.DiameterJunction, false);});

        // BuildGeometry makes one Single node, one Bottom node and one Konus link, so each first
        // match is that single item.
        GetSegments().Where(x => x.GetKind() == EndKind.Single).FirstOrDefault().ScaleToHeight(settings.DiameterJunction2, false);
        GetJoints().Where(x => x.GetDocument() == LinkKind.Konus).FirstOrDefault().SetLineWidth(settings.DiameterMiddle);
        GetSegments().Where(x => x.GetKind() == EndKind.Bottom).FirstOrDefault().ScaleToHeight(settings.DiameterEnd, false);
    }
}
