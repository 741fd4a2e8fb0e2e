/*
 * Builds a split support lattice: it appends tip, joint and foot members to the shared vertexs
 * list, beams to startfan and braces to facets. BuildLattice lowers the usable nodes, then
 * setAttributes repeatedly pairs each node with two child nodes on roughly opposite sides and
 * checks, against the SDF grid, that the node can be carried by them, marking such nodes
 * collapsed. Standing nodes get a trunk down to a foot, and collapsed nodes get a short trunk
 * braced to both partners' trunks. The standing trunks go to LabelLayout, and connectPairs adds
 * one beam per PartPair. Serialization adds nothing beyond the base class except ApplyDepth with a
 * property count of zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;
using FCore.objects;

[FileType(FCore.io.FTypes.FSupportLatticeSplit)]
sealed internal class SupportLatticeSplit : AttachedLineObject, ISerializableSettings
{
    /// <summary>
    /// Zero because Serialize writes no fields of its own after the base state.
    /// </summary>
    public short PropertyCount => 0;

    public void Serialize(SettingsWriter writer)
    {
        // Deserialize below follows the same order with the same SkipBase test, so reader and
        // writer stay aligned.
        if (!SerializationHelper.SkipBase) base.Serialize(writer);

        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBase) base.Deserialize(reader);

        SerializationHelper.LoadDepth(reader);
    }

    public SupportLatticeSplit Copy()
    {
        return (SupportLatticeSplit)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        // After the base copy is made, its settings are replaced by GetSettings().CloneWithModel()
        // from this instance.
        var file = (SupportLatticeSplit)base.CopyState();
        file.SetSettings(GetSettings().CloneWithModel());

        return file;
    }

    /// <summary>
    /// Appends to vertexs, startfan and facets and mutates the Node objects, but the filtering
    /// below only reassigns the local nodes variable, so the caller's list keeps its members.
    /// </summary>
    public static void BuildLattice(List<Node> nodes, List<PartPair> connections, SupportProfile profile, FSupportLatticeSplitSettings settings, ObjectGroup part, List<StructuralMember> vertexs, List<NodeLine> startfan, List<BraceElement> facets, VoxelSdfGrid sdfGrid, TileGrid tileGrid)
    {
        // With Diameter 1.0 the brace radius is 0.6 and the bounding radius 1.5; startfanOffset is
        // a fixed 2.5 and does not scale with diameter.
        float startfanRadius = 0.6f * settings.Diameter;
        float boundBoxRadius = startfanRadius * 2.5f;
        float startfanOffset = 2.5f;

        // Marked and invalid nodes take no part in pairing, geometry or bracing.
        nodes = nodes.Where(x => !x.IsMarked && x.IsValid).ToList();

        foreach (Node node in nodes)
        {
            // Each remaining node drops by 2.5 before pairing, so the leader targets and collapse
            // heights computed in setAttributes start from this lowered value.
            node.LastResolvedPosition.Z -= startfanOffset;
        }

        setAttributes(nodes, settings, sdfGrid, 0);
        List<Node> allowedNodes = nodes.Where(x => x.IsValid).ToList();

        foreach (Node node in allowedNodes)
        {
            // The tip point sits TipContactDepth back along TransformedReference. For example,
            // position (0,0,10), reference (0,0,1) and depth 0.2 give (0,0,9.8).
            Vector33 tipEndPoint = node.Position - node.TransformedReference * settings.TipContactDepth;

            // ZMinima nodes scale both this tip member and its tip beam by the profile multiplier;
            // the linked-node tips below keep the plain diameters.
            float tipDiameterMultiplier = node.NodeType == EdgeKind.ZMinima ? profile.ZMinimaTipMultiplier : 1f;

            StructuralMember fVertexSlant = new StructuralMember(AxisMode.Tip, ref tipEndPoint, settings.DiameterTop * tipDiameterMultiplier);
            // fVertexEnd is the joint where the tip beam, every linked-node tip beam and the trunk
            // meet.
            StructuralMember fVertexEnd = new StructuralMember(AxisMode.Joint, ref node.ResolvedPosition, settings.Diameter);
            vertexs.Add(fVertexSlant);
            vertexs.Add(fVertexEnd);

            startfan.Add(new NodeLine(BeamKind.Tip, fVertexSlant, fVertexEnd, settings.TipBeamDiameter * tipDiameterMultiplier, null));

            // Create additional beams on top of the tip beam
            foreach (Node connectedPrintNode in node.LinkedNodes)
            {
                // Each linked node gets its own tip member but shares this node's fVertexEnd, so
                // several tips converge on one trunk joint.
                Vector33 tipEndPoint2 = connectedPrintNode.Position - connectedPrintNode.TransformedReference * settings.TipContactDepth;

                StructuralMember fVertexSlant2 = new StructuralMember(AxisMode.Tip, ref tipEndPoint2, settings.DiameterTop);
                vertexs.Add(fVertexSlant2);

                startfan.Add(new NodeLine(BeamKind.Tip, fVertexSlant2, fVertexEnd, settings.TipBeamDiameter, null));
            }

            StructuralMember fVertexFoot = null;
            // Forced to 1 for collapsed and dirty nodes; it sets the trunk diameter at the end of
            // the loop.
            float diameterScaleFactor = settings.DiameterScaleFactor;
            // A collapsed node's trunk ends at its lowered LastResolvedPosition instead of the
            // base, held up by the braces added after this loop.
            if (node.IsCollapsed)
            {
                fVertexFoot = new StructuralMember(AxisMode.Joint, ref node.LastResolvedPosition, settings.Diameter);
                diameterScaleFactor = 1.0f;
            }
            else if (node.IsDirty)
            {
                // A dirty node's trunk ends at DisplayPosition, and each entry in Reactions adds a
                // tip beam into that same foot joint.
                fVertexFoot = new StructuralMember(AxisMode.Joint, ref node.DisplayPosition, settings.Diameter);
                diameterScaleFactor = 1.0f;

                foreach (Vector33 reaction in node.Reactions)
                {
                    Vector33 footPoint = reaction;
                    StructuralMember fVertexSlant2 = new StructuralMember(AxisMode.Tip, ref footPoint, settings.DiameterTop);
                    vertexs.Add(fVertexSlant2);

                    startfan.Add(new NodeLine(BeamKind.Tip, fVertexSlant2, fVertexFoot, settings.TipBeamDiameter, null));
                }
            }
            else
            {
                // For example, with Diameter 1 and scale 1.5 the top diameter d0 is 1.5 and the
                // bottom d1 is 1.8; UseAbsoluteFootDiameters replaces both with the fixed
                // settings.
                float d0 = settings.Diameter * diameterScaleFactor;
                float d1 = settings.Diameter * diameterScaleFactor * 1.2f;
                if (settings.UseAbsoluteFootDiameters)
                {
                    d0 = settings.DiameterFootTop;
                    d1 = settings.DiameterFootBottom;
                }
                // The foot keeps the node's display XY and is centred half a FootHeight above the
                // value part.GetAngle() returns, which serves here as a Z level.
                Vector33 footPosition = new Vector33(node.DisplayPosition.ToXY(), settings.FootHeight / 2 + part.GetAngle());
                fVertexFoot = new StructuralMember(ElementKind.Foot, AxisMode.Base, ref footPosition, d1, d0);
            }
            vertexs.Add(fVertexFoot);

            // Appearance stores the trunk so the brace pass and the LabelLayout collection can
            // find each node's line.
            node.Appearance = new NodeLine(BeamKind.Trunk, fVertexEnd, fVertexFoot, null, settings.Diameter * diameterScaleFactor);
            startfan.Add(node.Appearance);
        }

        // Braces each collapsed trunk to the trunks of ParentNode and NextNode chosen in
        // setAttributes; if any of the three trunks is missing, that node gets no braces.
        foreach (Node node in nodes.Where(x => x.IsCollapsed))
        {
            NodeLine line = node.Appearance;
            NodeLine parentLine = node.ParentNode.Appearance;
            NodeLine nextLine = node.NextNode.Appearance;
            if (line != null && parentLine != null && nextLine != null)
            {
                // Example: lower node Z 4 and Diameter 1 (bounding radius 1.5) give 4 - 0.5 + 0.75
                // = 4.25. On the partner trunks the braces attach at the heights of RenderPosition
                // and ExtraPosition.
                float braceHeight = line.GetLowerNode().Position.Z - 0.5f * settings.Diameter + 0.5f * boundBoxRadius;
                facets.Add(new BraceElement(line, line.GetPositionRatio(braceHeight), parentLine, parentLine.GetPositionRatio(node.RenderPosition.Z), boundBoxRadius, startfanRadius, ConnectionKind.Default));
                facets.Add(new BraceElement(line, line.GetPositionRatio(braceHeight), nextLine, nextLine.GetPositionRatio(node.ExtraPosition.Z), boundBoxRadius, startfanRadius, ConnectionKind.Default));
            }
        }

        List<NodeLine> trunkLines = new List<NodeLine>();
        // Only the trunks of nodes that are not collapsed are passed to LabelLayout.
        foreach (Node connectedNode in nodes.Where(x => !x.IsCollapsed))
        {
            NodeLine connectedFanLine = connectedNode.Appearance;
            if (connectedFanLine is not null) trunkLines.Add(connectedFanLine);
        }

        LabelLayout.ArrangeLabels(trunkLines, facets, sdfGrid, tileGrid);
        // connectPairs does not read nodes; it only appends to the same vertexs and startfan
        // lists.
        connectPairs(connections, part, profile, settings, vertexs, startfan);
    }

    /// <summary>
    /// Each call rebuilds candidate loads and joints for the given nodes, then goes highest node
    /// first and tries to collapse each node onto the first joint in its list that is not blocked.
    /// The recursion continues on the nodes that are neither collapsed nor locked, and stops once
    /// no node in the list has any joint.
    /// </summary>
    private static void setAttributes(List<Node> nodes, FSupportLatticeSplitSettings settings, VoxelSdfGrid sdfGrid, int depth)
    {
        foreach (Node node in nodes)
        {
            // Highlight flags are reset every round, so a node claimed as a partner in one round
            // can itself collapse in the next.
            node.IsHighlighted = false;
            collectNeighbours(node, settings);
            pairNeighbours(node.AttachedLoads, node, sdfGrid);
        }

        if (nodes.Sum(x => x.AttachedSupports.Count) == 0) return;

        // Higher nodes go first; the partners they claim are highlighted and skipped for the rest
        // of this round.
        nodes = nodes.OrderByDescending(x => x.LastResolvedPosition.Z).ToList();
        foreach (Node node in nodes)
        {
            if (node.AttachedSupports.Count == 0 || node.IsHighlighted) continue;

            BeamJoint joint = node.AttachedSupports.FirstOrDefault();
            bool searching = true;
            bool blocked = false;
            int attempts = 0;
            // Tries at most 10 joints; each blocked joint is removed from the node's list, and the
            // new first entry is tried next.
            while (searching && attempts < 10)
            {
                // Both partner targets and the node position, each lowered by joint.Weight, form
                // two segments that are tested against the SDF grid with Diameter passed in.
                Vector33 start = joint.StartNode.Target - new Vector33(0f, 0f, joint.Weight);
                Vector33 end = joint.EndNode.Target - new Vector33(0f, 0f, joint.Weight);
                Vector33 origin = node.LastResolvedPosition - new Vector33(0f, 0f, joint.Weight);
                blocked = sdfGrid.IntersectSegment(ref start, ref origin, settings.Diameter, null);
                if (!blocked) blocked = sdfGrid.IntersectSegment(ref end, ref origin, settings.Diameter, null);
                attempts++;

                if (blocked)
                {
                    node.AttachedSupports.Remove(joint);
                    if (node.AttachedSupports.Count > 0)
                    {
                        joint = node.AttachedSupports.FirstOrDefault();
                        searching = true;
                    }
                    else
                    {
                        searching = false;
                    }
                }
                else
                {
                    searching = false;
                }
            }

            // If the loop ends on a blocked joint, either because the list ran out or because 10
            // attempts were used, the node is locked and left out of later rounds.
            if (blocked)
            {
                node.IsLocked = true;
            }
            else if (!joint.StartNode.Origin.IsCollapsed && !joint.EndNode.Origin.IsCollapsed)
            {
                // The node and both targets drop by Weight, and each partner is pulled down to its
                // target if higher. For example, node 20, target 12, partner 11 and Weight 2 give
                // 18, 10 and 10.
                node.LastResolvedPosition.Z -= joint.Weight;
                joint.StartNode.Target.Z -= joint.Weight;
                joint.EndNode.Target.Z -= joint.Weight;

                if (joint.StartNode.Origin.LastResolvedPosition.Z > joint.StartNode.Target.Z)
                {
                    joint.StartNode.Origin.LastResolvedPosition.Z = joint.StartNode.Target.Z;
                }
                if (joint.EndNode.Origin.LastResolvedPosition.Z > joint.EndNode.Target.Z)
                {
                    joint.EndNode.Origin.LastResolvedPosition.Z = joint.EndNode.Target.Z;
                }

                // BuildLattice's brace pass reads these four fields for collapsed nodes.
                node.RenderPosition = joint.StartNode.Target;
                node.ExtraPosition = joint.EndNode.Target;
                node.ParentNode = joint.StartNode.Origin;
                node.NextNode = joint.EndNode.Origin;
                node.IsCollapsed = true;
                joint.StartNode.Origin.IsHighlighted = true;
                joint.EndNode.Origin.IsHighlighted = true;
            }
        }

        depth++;
        setAttributes(nodes.Where(x => !x.IsCollapsed && !x.IsLocked).ToList(), settings, sdfGrid, depth);
    }

    /// <summary>
    /// Keeps a child only if it lies within six diameters horizontally and its point one leader
    /// length (ComputeLeaderLength at 45) below this node falls strictly inside the child's
    /// vertical span.
    /// </summary>
    private static void collectNeighbours(Node node, FSupportLatticeSplitSettings settings)
    {
        float maxDistance = 6f * settings.Diameter;
        float maxDistanceSquared = maxDistance * maxDistance;
        float minimumHeight = 5f;
        float leaderAngle = 45f;
        node.AttachedLoads = new List<SlopeSegment>();

        foreach (Node child in node.ChildNodes)
        {
            if (child.IsCollapsed || child.IsLocked || !child.IsValid || child.IsMarked || ReferenceEquals(node, child)) continue;
            // These per-axis checks reject only children too far in +X or +Y; the squared-distance
            // test below handles every other direction.
            if (child.ResolvedPosition.X - node.ResolvedPosition.X > maxDistance) continue;
            if (child.ResolvedPosition.Y - node.ResolvedPosition.Y > maxDistance) continue;

            Vector22 delta = child.ResolvedPosition.ToXY() - node.ResolvedPosition.ToXY();
            float deltaSquared = delta.LengthSquared();
            // For example, with Diameter 1 the limit is 6, so a child 3 across and 4 up (squared
            // 25 < 36) is kept.
            if (deltaSquared >= maxDistanceSquared) continue;

            float leaderLength = LabelLayout.ComputeLeaderLength(deltaSquared, leaderAngle);
            // The target counts only if its Z lies strictly between the child's ResolvedPosition Z
            // and the higher of its DisplayPosition Z and 5.
            Vector33 target = new Vector33(child.ResolvedPosition.X, child.ResolvedPosition.Y, node.LastResolvedPosition.Z - leaderLength);
            float top = child.ResolvedPosition.Z;
            float bottom = Math.Max(child.DisplayPosition.Z, minimumHeight);
            if (target.Z < top && target.Z > bottom)
            {
                // The direction from this node to the child, in degrees, is what pairNeighbours
                // compares for opposite sides.
                float angle = (float)Math.Atan2(delta.Y, delta.X) * MathUtil.RadToDeg;
                node.AttachedLoads.Add(new SlopeSegment(child, (float)Math.Sqrt(deltaSquared), target, angle));
            }
        }
    }

    /// <summary>
    /// Because the 150° to 210° window is symmetric, each qualifying pair of segments is added
    /// twice, once in each order.
    /// </summary>
    private static void pairNeighbours(List<SlopeSegment> segments, Node node, VoxelSdfGrid sdfGrid)
    {
        node.AttachedSupports = new List<BeamJoint>();

        foreach (SlopeSegment segment in segments)
        {
            // For example, a segment at 10° has a window from 160° to 220° before normalising; if
            // normalising puts the lower bound above the upper, the OR branch treats the window as
            // wrapping.
            float upperAngle = MathUtil.NormalizeAngle(segment.Weight + 180f + 30f);
            float lowerAngle = MathUtil.NormalizeAngle(segment.Weight + 180f - 30f);
            List<SlopeSegment> opposite = segments.Where(x => { float weight = MathUtil.NormalizeAngle(x.Weight); return lowerAngle <= upperAngle ? (weight <= upperAngle && weight >= lowerAngle) : (weight <= upperAngle || weight >= lowerAngle); }).OrderBy(x => x.Length).ToList();
            if (opposite.Count > 0)
            {
                foreach (SlopeSegment other in opposite)
                {
                    // Both targets must stay above their own child's DisplayPosition after
                    // dropping by the larger Rise, and that Rise is passed to the joint.
                    float rise = Math.Max(other.Rise, segment.Rise);
                    if (other.Target.Z - rise > other.Origin.DisplayPosition.Z && segment.Target.Z - rise > segment.Origin.DisplayPosition.Z)
                    {
                        node.AttachedSupports.Add(new BeamJoint(segment, other, segment.Length + other.Length, rise));
                    }
                }
            }
        }

        // setAttributes tries joints in this Value order, starting with the first.
        node.AttachedSupports = node.AttachedSupports.OrderBy(x => x.Value).ToList();
    }

    /// <summary>
    /// Turns each PartPair into one tip beam between First and Second, thinned for short pairs and
    /// ending in a foot when Second is at the base level.
    /// </summary>
    private static void connectPairs(List<PartPair> connections, ObjectGroup part, SupportProfile profile, FSupportLatticeSplitSettings settings, List<StructuralMember> vertexs, List<NodeLine> startfan)
    {
        foreach (PartPair pair in connections)
        {
            Vector33 top = pair.First;
            Vector33 bottom = pair.Second;
            float height = Math.Abs(top.Z - bottom.Z);
            float diameter = settings.DiameterTop;
            // Pairs no taller than 0.3 diameters are skipped. Up to one diameter tall, the
            // diameter shrinks to the height; for example, DiameterTop 0.5 and height 0.3 give
            // 0.3.
            if (height <= 0.3f * diameter) continue;

            if (height <= diameter) diameter *= height / diameter;
            if (pair.Owner.NodeType == EdgeKind.ZMinima) diameter *= profile.ZMinimaTipMultiplier;

            // A Second within 0.001 of the part.GetAngle() level, or below it, gets a foot 1.8
            // beam diameters wide, raised by the smaller of a quarter of the height and half the
            // FootHeight.
            if (bottom.Z - part.GetAngle() < 0.001f)
            {
                StructuralMember tip = new StructuralMember(AxisMode.Tip, ref top, diameter);
                bottom.Z = part.GetAngle() + Math.Min(0.25f * height, settings.FootHeight / 2f);
                StructuralMember foot = new StructuralMember(ElementKind.Foot, AxisMode.Base, ref bottom, diameter * 1.8f, diameter * 1.8f);
                vertexs.Add(tip);
                vertexs.Add(foot);
                startfan.Add(new NodeLine(BeamKind.Tip, foot, tip, null, null));
            }
            else
            {
                StructuralMember start = new StructuralMember(AxisMode.Tip, ref bottom, diameter);
                StructuralMember end = new StructuralMember(AxisMode.Tip, ref top, diameter);
                vertexs.Add(start);
                vertexs.Add(end);
                startfan.Add(new NodeLine(BeamKind.Tip, start, end, null, null));
            }
        }
    }
}
