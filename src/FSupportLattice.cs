/*
 * Builds a grid-based support structure under a model and gives the resulting object copy and
 * serialization hooks. GenerateLattice lays a regular XY grid over the model's bounds and lets
 * each tool tip claim nearby grid nodes, each of which holds a column or foot. It then adds a tip
 * and column cylinder pair with tip and branch beams for each tip, a foot and Main beam under each
 * remaining column, and braces between neighboring columns in both grid directions. Results are
 * appended to the caller's lists, which are never cleared.
 */
using FCore.pelleria;
using System.Collections.Generic;

[global::FileType(global::FCore.io.FTypes.FSupportLattice)]
sealed class FSupportLattice : global::AttachedLineObject, global::ISerializableSettings
{
    public short PropertyCount { get { return 0; } }
    public void Serialize(global::SettingsWriter writer) { if (!global::SerializationHelper.SkipBase) { base.Serialize(writer); } global::SerializationHelper.ApplyDepth(writer, PropertyCount); }
    public void Deserialize(global::IValueReader reader) { if (!global::SerializationHelper.SkipBase) { base.Deserialize(reader); } global::SerializationHelper.LoadDepth(reader); }

    public FSupportLattice Duplicate()
    {
        return (FSupportLattice)this.CopyState();
    }

    /// <summary>
    /// Clones base state, then gives the clone its own settings copy, so editing the duplicate's
    /// settings leaves this object's settings unchanged.
    /// </summary>
    protected override global::ObjectCopy CopyState()
    {
        global::FSupportLattice clone = (global::FSupportLattice)base.CopyState();
        clone.SetSettings(GetSettings().Copy());
        return clone;
    }
    
    public static void GenerateLattice(List<global::Vector3> toolTips, List<global::Vector3> toolDirections, global::FCore.objects.FSupportLatticeSettings settings, global::FCore.objects.ObjectGroup inputStl, List<global::StructuralMember> softOverhangCylinder, List<global::NodeLine> contactBeam, List<global::BraceElement> removedSupporters, global::TileGrid sliceCollection)
    {
        // The grid reaches one grid step beyond the model in X and Y on each side, and Z is left
        // as is.
        var bottomP = inputStl.GetPrimaryBounds().GetMin() - new Vector33(settings.GridSizeX, settings.GridSizeY, 0);
        var topP = inputStl.GetPrimaryBounds().GetMax() + new Vector33(settings.GridSizeX, settings.GridSizeY, 0);
        // bottomZ, read from GetAngle, is the base height that support heights and foot positions
        // are measured from.
        float bottomZ = inputStl.GetAngle();
        List<global::ItemProperties> toolPoints = new List<ItemProperties>();
        // The node count per axis includes both ends: X bounds 0 to 10 with GridSizeX 2 give -2 to
        // 12, a span of 14, and 14/2 + 1 = 8 nodes.
        int xc = (int)((topP.X - bottomP.X)/settings.GridSizeX) + 1;
        int yc = (int)((topP.Y - bottomP.Y)/settings.GridSizeY) + 1;
        global::ItemProperties[,] points = new global::ItemProperties[xc,yc];
        for (var i = 0; i < points.GetLength(0); ++i)
        {
            for (var j = 0; j < points.GetLength(1); ++j)
            {
                var point = new ItemProperties();
                point.SetIndex(i);
                point.SetCount(j);
                point.SetWidth(bottomP.X + i*settings.GridSizeX);
                point.SetHeight(bottomP.Y + j*settings.GridSizeY);
                points[i, j] = point;
                toolPoints.Add(points[i, j]);
            }
        }

        int idx = 0;
        foreach(Vector33 tp in toolTips)
        {
            // toolDirections needs an entry at each tip's index; the guide point is the tip moved
            // back along its direction by TipContactDepth.
            global::Vector3 dir = toolDirections[idx];
            global::Vector3 guidePoint = tp - settings.TipContactDepth*dir;
            foreach (ItemProperties p in toolPoints)
            {
                // A node matches when it lies within one grid step of the guide point on both
                // axes, inclusive, so two or three nodes match per axis: with step 2, a guide at
                // x=1 matches 0 and 2, and a guide at x=0 matches -2, 0 and 2.
                if (System.Math.Abs(p.GetWidth() - guidePoint.X) <= settings.GridSizeX &&
                    System.Math.Abs(p.GetHeight() - guidePoint.Y) <= settings.GridSizeY)
                {
                    p.SetVisible(true);
                    // Height in whole Z steps, keeping two steps of clearance, truncated by the
                    // int cast: guide 10 above base with GridSizeZ 2 gives (10-4)/2 = 3, so the
                    // column sits at base+6; guide 5 above gives 0.5, truncated to 0, which makes
                    // a foot.
                    int supportHeight = (int)((guidePoint.Z - bottomZ - 2*settings.GridSizeZ)/settings.GridSizeZ);
                    global::Vector3 drawBottom = new Vector33(p.GetWidth(), p.GetHeight(), bottomZ + supportHeight*settings.GridSizeZ);
                    // A node keeps the lowest support any tip asks for: it is replaced only when
                    // empty or when the new Z is below the current member's position.
                    if (p.GetMaterial() == null || drawBottom.Z < p.GetMaterial().Position.Z)
                    {
                        if (supportHeight == 0)
                        {
                            var supPoint = new Vector33(p.GetWidth(), p.GetHeight(), bottomZ + settings.FootHeight/2);
                            p.SetMaterial(new StructuralMember(ElementKind.Foot, AxisMode.Ground, ref supPoint, settings.DiameterFootBottom,
                                settings.DiameterFootTop));
                        }
                        else
                        {
                            p.SetMaterial(new StructuralMember(AxisMode.Column, ref drawBottom, settings.Diameter));
                        }
                    }
                }
            }

            ++idx;
        }

        // Members are set only on visible nodes, so this adds each node's final member once, after
        // all tips have had their chance to lower it.
        foreach (ItemProperties p in toolPoints)
        {
            if (p.GetVisible() && p.GetMaterial() != null)
            {
                softOverhangCylinder.Add(p.GetMaterial());
            }
        }

        idx = 0;
        foreach (Vector33 tp in toolTips)
        {
            global::Vector3 dir = toolDirections[idx];
            global::Vector3 guidePoint = tp - settings.TipContactDepth*dir;
            // The second cylinder sits straight below the guide point by six tip diameters, for
            // example 2.4 with DiameterTop 0.4.
            global::Vector3 secondCylinderBottom = new Vector33(guidePoint.X, guidePoint.Y,
                guidePoint.Z - 6*settings.DiameterTop);
            var firstCylinder = new StructuralMember(AxisMode.Tip, ref guidePoint, settings.DiameterTop);
            var secondCylinder = new StructuralMember(AxisMode.Column, ref secondCylinderBottom, settings.Diameter);
            softOverhangCylinder.Add(firstCylinder);
            softOverhangCylinder.Add(secondCylinder);
            // A Tip beam links the tip cylinder to the column below it; Branch beams then link
            // that column to the member of each node this tip matches, and that member may be
            // shared with other tips.
            contactBeam.Add(new NodeLine(BeamKind.Tip, firstCylinder, secondCylinder, settings.TipBeamDiameter, null));

            foreach (ItemProperties p in toolPoints)
            {
                if (System.Math.Abs(p.GetWidth() - guidePoint.X) <= settings.GridSizeX &&
                    System.Math.Abs(p.GetHeight() - guidePoint.Y) <= settings.GridSizeY &&
                    p.GetMaterial() != null)
                {
                    contactBeam.Add(new NodeLine(BeamKind.Branch, secondCylinder, p.GetMaterial(), null, settings.Diameter));
                }
            }
            ++idx;
        }
        
        // Feet (Ground) are skipped. Every remaining column gets its own foot and a Main beam (the
        // column kind LabelLayout braces). That beam is stored as the point's owner, and only
        // owners are braced below.
        foreach (ItemProperties p in toolPoints)
        {
            if (p.GetVisible() && p.GetMaterial() != null && p.GetMaterial().Orientation != AxisMode.Ground)
            {
                var supPoint = new Vector33(p.GetWidth(), p.GetHeight(), bottomZ + settings.FootHeight / 2);
                var supCyl = new StructuralMember(ElementKind.Foot, AxisMode.Ground, ref supPoint, settings.DiameterFootBottom, settings.DiameterFootTop);
                softOverhangCylinder.Add(supCyl);
                p.SetOwner(new NodeLine(BeamKind.Main, p.GetMaterial(), supCyl, null, settings.DiameterBottom));
                contactBeam.Add(p.GetOwner());
            }
        }

        // The first bracing pass links each node to its next neighbor in j (Y), and the last row
        // is skipped because it has none. With a tile grid, pairs whose Y values fall in different
        // rows are not braced.
        for (int i = 0; i < points.GetLength(0); ++i)
        {
            for (int j = 0; j < points.GetLength(1); ++j)
            {
                int ij = j + 1;
                if (ij != yc)
                {
                    if (sliceCollection == null || sliceCollection.RowAt(points[i, j].GetHeight()) == sliceCollection.RowAt(points[i, ij].GetHeight()))
                    {
                        var b1 = points[i, j].GetOwner();
                        var b2 = points[i, ij].GetOwner();
                        if (b1 != null && b2 != null)
                        {
                            global::LabelLayout.PlaceLabelPair(b1, new List<NodeLine>() { b2 },
                                removedSupporters, null, null, null, null, null, null, sliceCollection);
                        }
                    }
                }
            }
        }
        
        // The second pass does the same along i (X), keeping pairs within one tile-grid column
        // when sliceCollection is given.
        for (int j = 0; j < points.GetLength(1); ++j)
        {
            for (int i = 0; i < points.GetLength(0); ++i)
            {
                int ii = i + 1;
                if (ii != xc)
                {
                    if (sliceCollection == null || sliceCollection.ColumnAt(points[i, j].GetWidth()) == sliceCollection.ColumnAt(points[ii, j].GetWidth()))
                    {
                        var b1 = points[i, j].GetOwner();
                        var b2 = points[ii, j].GetOwner();
                        if (b1 != null && b2 != null)
                        {
                            global::LabelLayout.PlaceLabelPair(b1, new List<NodeLine>() { b2 },
                                removedSupporters, null, null, null, null, null, null, sliceCollection);
                        }
                    }
                }
            }
        }
    }
}
