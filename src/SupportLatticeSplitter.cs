/*
 * Builds a support lattice of beam nodes and links for a set of pillars, and afterwards can resize
 * it for new settings or shift links that cut the model. BuildSupports drives the whole run: it
 * merges close pillars, lets AssignBeamSegments split pillars onto two neighbours and
 * PlaceTipBraces collect braces, then LayoutPillars turns each pillar's PathPoints into Joints,
 * feet and tips. The links between those nodes are made last. The height range in maximumZ and
 * minimumZ is shared state: it must be computed before InterpolateDiameter runs during layout.
 * RouteSupportLines and OnSettingsChanged work on nodes and segments that an earlier build has
 * already stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using FCore.objects;
using SkiaSharp;

[CriticalFeature( FCore.io.FTypes.FSupportLatticeSplit )]
internal sealed class SupportLatticeSplitter : Bendable, IModelProvider
{
    /// <summary>
    /// Lowest and highest heights across the current pillars. InterpolateDiameter compares each
    /// pillar's height span against this range, so it must be filled before layout. BuildSupports
    /// sets it from pillar positions, then resets it and rebuilds it from TopHeight and
    /// BottomHeight through UpdateHeightRange.
    /// </summary>
    private float maximumZ;
    private float minimumZ;

    /// <summary>
    /// Static, so the profiling timers are shared by every instance. AssignBeamSegments starts and
    /// stops them on every recursive call and nothing here resets them, so their elapsed times add
    /// up across calls and builds.
    /// </summary>
    public static Stopwatch neighborTimer = new Stopwatch();
    public static Stopwatch beamTimer = new Stopwatch();
    public static Stopwatch orderTimer = new Stopwatch();
    public static Stopwatch collisionTimer = new Stopwatch();

    /// <summary>
    /// Always zero; LoadModel writes it as the depth marker that ReadModel reads back.
    /// </summary>
    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }
    /// <summary>
    /// Writes the base model unless a symmetry check is running, and always writes the depth marker
    /// afterwards. ReadModel must keep the same order and the same flag test, or the reader falls
    /// out of step with the stream.
    /// </summary>
    public new void LoadModel( IValueSetter setter )
    {

        if( !SerializationHelper.IsSymmetryCheck )
        {
            base.LoadModel( setter );
        }
        SerializationHelper.WriteDepthMarker( setter, PropertyCount );
    }
    /// <summary>
    /// Mirrors LoadModel: the base read is skipped under the same IsSymmetryCheck flag, and the
    /// depth marker is read last in either case.
    /// </summary>
    public new void ReadModel( IValueReader reader )
    {

        if( !SerializationHelper.IsSymmetryCheck )
        {
            base.ReadModel( reader );
        }
        SerializationHelper.ReadDepthMarker( reader );
    }

    /// <summary>
    /// Typed wrapper around CloneCore, so callers get a SupportLatticeSplitter without casting.
    /// </summary>
    public SupportLatticeSplitter CloneSupport(  )
    {
        SupportLatticeSplitter source = this;
        SupportLatticeSplitter clone;

        clone = (SupportLatticeSplitter)( source.CloneCore(  ) );

        return clone;
    }

    /// <summary>
    /// The base clone is followed by StoreSettings with the result of CreateInstance on this
    /// object's settings, so the clone is not handed the settings reference held by this object.
    /// </summary>
    protected override EditableObject CloneCore(  )
    {
        SupportLatticeSplitter clone;


        clone = (SupportLatticeSplitter)( base.CloneCore(  ) );
        clone.StoreSettings( GetSettings(  ).CreateInstance(  ) );

        return clone;
    }

    /// <summary>
    /// Runs in two stages. Stage one fills each pillar's PathPoints with split, partner, top and
    /// bottom points and collects braces. Stage two lays out nodes from those points and links
    /// them. An empty pillar list leaves the height range untouched and creates only the point-pair
    /// beams.
    /// </summary>
    public void BuildSupports( List<IIdentifiedItem> pillars, List<PointPair> pointPairs, SignedDistanceGrid grid )
    {

        // Max and Min throw on an empty sequence, which is why the range is only read when at
        // least one pillar exists.
        if( pillars.Count > 0 )
        {
            maximumZ = pillars.Max( pillar => pillar.Position.Height );
            minimumZ = pillars.Min( pillar => pillar.BottomPoint.Height );
        }

        foreach( IIdentifiedItem pillar in pillars )
        {
            // TopHeight and BottomHeight are copied first because UpdateHeightRange and
            // InterpolateDiameter read these fields, not the points.
            pillar.BottomHeight = pillar.BottomPoint.Height;
            pillar.TopHeight = pillar.Position.Height;
        }
        // From here on only pillars that were not absorbed are used. Absorbed pillars still get
        // their own contact nodes in stage two through MergedPillars.
        pillars = MergeNearbyPillars( pillars );

        {
            // Order matters here. AssignBeamSegments adds split and partner points, then every top
            // point is added, PlaceTipBraces runs, and only unsplit pillars get their bottom
            // point.
            Stopwatch stepTimer = new Stopwatch();
            stepTimer.Start();
            AssignBeamSegments( pillars, 0, grid );
            foreach( IIdentifiedItem pillar in pillars )
            {
                pillar.PathPoints.Add( pillar.TopPoint );
            }
            PlaceTipBraces( pillars );
            // A split pillar gets no bottom point. Its lowest path point stays the split point,
            // whose joint is later braced to the two partners instead of reaching the base.
            foreach( IIdentifiedItem pillar in pillars.Where( p => !p.IsSplit ) )
            {
                pillar.PathPoints.Add( pillar.BottomPoint );
            }
            stepTimer.Stop();
            DebugDrawing.LogDebugMessage( "split lattice 1 elapsed: " + stepTimer.ElapsedMilliseconds + ResourceStrings.GetString( 1582507890 ) );
        }

        #region step 2: generate lattice
        {
            // Starts step 2 by calling ResetCollections, then rebuilds joints from the collected point sets.
            ResetCollections(  );
            // Unlike step 1, this settings object is passed on explicitly to LayoutPillars and
            // AddPointPairBeams.
            FSupportLatticeSplitSettings settings = (FSupportLatticeSplitSettings)GetSettings(  );
            // Joints and tips are cleared so that LayoutPillars can rebuild them from PathPoints
            // without keeping nodes from an earlier build.
            foreach( IIdentifiedItem pillar in pillars )
            {
                pillar.ClearLattice(  );
            }
            // The range is reset to extremes so that UpdateHeightRange can only shrink it to the
            // surviving pillars' TopHeight and BottomHeight. Diameter interpolation during layout
            // then uses this range.
            maximumZ = float.MinValue;
            minimumZ = float.MaxValue;
            UpdateHeightRange( pillars );

            // Must run before the link loop below, which indexes Joints, Tips and the crown joint
            // that LayoutNode creates.
            LayoutPillars( pillars, settings );
            #region generate support beams that connect the canopies of support pillars

            {
                // Holds each brace's endpoint pair in both directions, so a second brace between
                // the same two points, in either orientation, is marked active without adding a
                // link.
                HashSet<PointPair> usedPairs = new HashSet<PointPair>(  );
                Stopwatch latticeTimer = new Stopwatch();

                latticeTimer.Start(  );
                Stopwatch segmentTimer = new Stopwatch();
                Stopwatch canopyTimer = new Stopwatch();
                Stopwatch ringTimer = new Stopwatch();
                Stopwatch tipTimer = new Stopwatch();
                Stopwatch contactTimer = new Stopwatch();
                foreach( IIdentifiedItem t in pillars )
                {
                    // The sorted list this builds is thrown away; PathPoints keeps its own order.
                    t.PathPoints.OrderByDescending( point => point.Height ).ToList(  );

                    segmentTimer.Start(  );
                    // LayoutNode adds Joints in descending height, so each link runs from a joint
                    // to the next lower one. A link whose lower end is a foot becomes a Trunk. For
                    // example, [J0, J1, F] gives J0 to J1 as a Brace and J1 to F as a Trunk. With
                    // fewer than two joints no link is made.
                    for( int segmentIndex = 0; segmentIndex < t.Joints.Count - 1; segmentIndex++ )
                    {
                        BeamNode currentNode = t.Joints[segmentIndex];
                        BeamNode nextNode = t.Joints[segmentIndex + 1];
                        LinkKind kind = LinkKind.Brace;
                        if( nextNode.GetKind(  ) == SegmentKind.Foot )
                        {
                            kind = LinkKind.Trunk;
                        }
                        Connection segmentLink = new Connection( kind, currentNode, nextNode, -1, Bendable.GetLinkMode( settings.Type ) );
                        AppendSegmentRaw( segmentLink );
                    }
                    segmentTimer.Stop(  );

                    #region connect top points of widest canopy pillar to the joints of smaller pillars

                    canopyTimer.Start(  );
                    // For a split pillar, its lowest joint is braced to the joint on each partner
                    // that lies nearest the partner point recorded by AssignBeamSegments.
                    // FindNearestByZ first picks a partner path point, then FindClosestNode maps
                    // it to a partner joint.
                    if( t.IsSplit )
                    {
                        // Last is the lowest joint because joints follow descending height. Last
                        // throws if Joints is empty.
                        BeamNode topJoint = t.Joints.Last(  );
                        Vector3 firstPoint = MathUtil.FindNearestByZ( t.FirstPartner.PathPoints.ToList(  ), t.FirstPartnerPoint );
                        Vector3 secondPoint = MathUtil.FindNearestByZ( t.SecondPartner.PathPoints.ToList(  ), t.SecondPartnerPoint );
                        BeamNode firstJoint = FindClosestNode( t.FirstPartner.Joints, firstPoint );
                        BeamNode secondJoint = FindClosestNode( t.SecondPartner.Joints, secondPoint );
                        if( topJoint != null && firstJoint != null )
                        {
                            Connection firstLink = new Connection( LinkKind.Brace, topJoint, firstJoint, -1, Bendable.GetLinkMode( settings.Type ) );
                            AppendSegmentRaw( firstLink );
                        }
                        if( topJoint != null && secondJoint != null )
                        {
                            Connection secondLink = new Connection( LinkKind.Brace, topJoint, secondJoint, -1, Bendable.GetLinkMode( settings.Type ) );
                            AppendSegmentRaw( secondLink );
                        }
                    }
                    canopyTimer.Stop(  );
                    #endregion

                    #region connect top joints with free support rings

                    ringTimer.Start(  );
                    // Only braces not yet active are handled. Every handled brace ends up active,
                    // whether it was linked, rejected for height, seen before or blocked by the
                    // grid, so no brace is processed twice.
                    if( t.Braces.Count > 0 )
                    {
                        foreach( BraceLink brace in t.Braces.Where( b => !b.IsActive(  ) ) )
                        {
                            Vector3 startPoint = MathUtil.FindNearestByZ( brace.SourcePort(  ).PathPoints.ToList(  ), brace.SourceLink(  ) );
                            BeamNode startJoint = FindClosestNode( brace.SourcePort(  ).Joints, startPoint );

                            Vector3 endPoint = MathUtil.FindNearestByZ( brace.TargetPort(  ).PathPoints.ToList(  ), brace.TargetLink(  ) );
                            BeamNode endJoint = FindClosestNode( brace.TargetPort(  ).Joints, endPoint );
                            // Both joints must sit at least twice the larger joint value above
                            // height zero. For example, values 0.8 and 1.0 give a minimum of 2.0,
                            // so a joint at 1.5 rejects the brace.
                            float minimumHeight = Math.Max( startJoint.pwm(  ), endJoint.pwm(  ) ) * 2;
                            if( startJoint.GetPosition(  ).Height < minimumHeight || endJoint.GetPosition(  ).Height < minimumHeight )
                            {
                                brace.SetActive( true );
                            }
                            else
                            {
                                PointPair forwardPair = new PointPair( startPoint, endPoint );
                                PointPair backwardPair = new PointPair( endPoint, startPoint );
                                // HashSet.Add returns false for a pair already present. The second
                                // Add is only tried when the first succeeds.
                                if( usedPairs.Add( forwardPair ) == false || usedPairs.Add( backwardPair ) == false )
                                {
                                    brace.SetActive( true );
                                }
                                else
                                {
                                    // The larger joint value is used as the brace diameter, and
                                    // the grid test below widens it by 20 percent.
                                    float braceDiameter = Math.Max( startJoint.pwm(  ), endJoint.pwm(  ) );
                                    // ClipSegment returning false is treated as a clear path, and
                                    // only then is the brace link added. A blocked brace is still
                                    // marked active below.
                                    if( grid.ClipSegment( new PointPair {From = startPoint, To = endPoint}, braceDiameter * 1.2f, null ) == false )
                                    {
                                        if( startJoint != null && endJoint != null )
                                        {
                                            Connection braceLink = new Connection( LinkKind.Brace, startJoint, endJoint, -1, Bendable.GetLinkMode( settings.Type ) );
                                            AppendSegmentRaw( braceLink );
                                        }
                                    }
                                    brace.SetActive( true );
                                }
                            }
                        }
                    }
                    ringTimer.Stop(  );
                    #endregion

                    #region connect top joints with pillar tips

                    tipTimer.Start(  );
                    {
                        // Tips are only joined for pillars with the IsActive flag that are not split;
                        // the same rule decides whether tips are created in LayoutNode and
                        // registered in LayoutPillars.
                        if( t.IsActive && t.IsSplit == false )
                        {
                            foreach( BeamNode tip in t.Tips )
                            {
                                // Last is the lowest joint, since Joints are ordered by descending
                                // height. Every tip of the pillar is linked to that same node with
                                // TipBeamDiameter.
                                BeamNode lastJoint = t.Joints.Last(  );
                                if( lastJoint != null )
                                {
                                    Connection tipLink = new Connection( LinkKind.Trunk, tip, lastJoint, settings.TipBeamDiameter,
                                        Bendable.GetLinkMode( settings.Type ) );
                                    AppendSegmentRaw( tipLink );
                                }
                            }
                        }
                        tipTimer.Stop(  );
                        contactTimer.Start(  );
                        // Joints[0] is the highest joint. The pillar's own contact and every
                        // merged pillar's contact all link to it, which is how absorbed pillars
                        // keep a surface contact without a column of their own. It throws when
                        // Joints is empty.
                        BeamNode crownJoint = t.Joints[0];
                        {
                            // The contact point is pulled back from the surface point by
                            // TipContactDepth along Normal, then linked to the top joint.
                            Vector3 contactPoint = t.Position - ( t.Normal * settings.TipContactDepth );
                            // Contact nodes use DiameterTop, which OnSettingsChanged later
                            // reapplies to every Contact node.
                            BeamNode contactNode = new BeamNode( GetModel(  ), SegmentKind.Contact, contactPoint,
                                settings.DiameterTop, 0, AnchorKind.None, 1
                            );
                            AppendNode( contactNode );
                            if( crownJoint != null && contactNode != null )
                            {
                                Connection contactLink = new Connection( LinkKind.Contact, contactNode, crownJoint, settings.TipBeamDiameter,
                                    Bendable.GetLinkMode( settings.Type ) );

                                AppendSegmentRaw( contactLink );
                            }

                            // Merged pillars get the same treatment as the main pillar: their own
                            // surface point is pulled back along their own normal.
                            foreach( IIdentifiedItem merged in t.MergedPillars )
                            {
                                Vector3 mergedContactPoint = merged.Position - ( merged.Normal * settings.TipContactDepth );
                                BeamNode mergedContactNode = new BeamNode( GetModel(  ), SegmentKind.Contact, mergedContactPoint,
                                    settings.DiameterTop, 0, AnchorKind.None, 1
                                );
                                AppendNode( mergedContactNode );
                                if( crownJoint != null && mergedContactNode != null )
                                {
                                    Connection mergedLink = new Connection( LinkKind.Contact, mergedContactNode, crownJoint, settings.TipBeamDiameter, Bendable.GetLinkMode( settings.Type ) );

                                    AppendSegmentRaw( mergedLink );
                                }
                            }
                            contactTimer.Stop(  );
                        }

                        #endregion
                    }

                }
                latticeTimer.Stop(  );
                // Logs the time for linking joints, tips and contacts.
                DebugDrawing.LogDebugMessage( "gen lattice" + latticeTimer.ElapsedMilliseconds );
                Stopwatch jointTimer = new Stopwatch();
                jointTimer.Start(  );
                {
                    List<Connection> removedLinks = new List<Connection>();
                    List<BeamNode> removedJoints = new List<BeamNode>();
                    #region connect joints
                    // A joint with exactly two links whose neighbours share the same x and y,
                    // within 0.001, is a straight pass-through. It is replaced by a single brace.
                    // Removals wait until after the loop, because removing during it would shift
                    // GetNodes and skip entries.
                    for( int nodeIndex = 0; nodeIndex < GetNodes(  ).Count; nodeIndex++ )
                    {
                        // GetNodes() is read again on each pass and items are only removed after
                        // the loop. Example of a match: neighbours at (1,2,5) and (1,2,3) are 0
                        // apart in x and y, so the joint between them is dropped and they are
                        // joined directly.
                        BeamNode joint = GetNodes(  )[nodeIndex];
                        if( joint.GetKind(  ) != SegmentKind.Joint || joint.GetConnections(  ).Count != 2 )
                        {
                            continue;
                        }

                        // Upper and lower follow the order of the joint's connections, not their
                        // heights. The test only compares x and y, so either order gives the same
                        // result.
                        BeamNode upperNode = joint.GetConnections(  )[0].GetOppositePoint( joint );
                        BeamNode lowerNode = joint.GetConnections(  )[1].GetOppositePoint( joint );
                        Vector2 upperPosition = upperNode.GetPosition(  ).Xy(  );
                        if( ( upperPosition - lowerNode.GetPosition(  ).Xy(  ) ).Length(  ) >= 0.001f )
                        {
                            continue;
                        }

                        removedLinks.Add( joint.GetConnections(  )[0] );
                        removedLinks.Add( joint.GetConnections(  )[1] );
                        removedJoints.Add( joint );

                        // The bridge is a Brace no matter whether either removed link was a Trunk.
                        Connection bridge = new Connection( LinkKind.Brace, upperNode, lowerNode, -1, Bendable.GetLinkMode( settings.Type ) );
                        AppendSegment( bridge );

                        // Each neighbour drops its link to the removed joint, so no remaining node
                        // keeps a connection to a joint that leaves GetNodes.
                        upperNode.GetConnections(  ).Remove( joint.GetConnections(  )[0] );
                        lowerNode.GetConnections(  ).Remove( joint.GetConnections(  )[1] );
                    }

                    // Deferred removal: segments first, then the joints, once the scan over
                    // GetNodes has finished.
                    foreach( Connection removedLink in removedLinks )
                    {
                        GetSegments(  ).Remove( removedLink );
                    }
                    foreach( BeamNode removedJoint in removedJoints )
                    {
                        GetNodes(  ).Remove( removedJoint );
                    }
                    jointTimer.Stop(  );
                    DebugDrawing.LogDebugMessage( "split lattice 2 elapsed: " + jointTimer.ElapsedMilliseconds );
                    #endregion
                    // Point-pair beams are added after the pass-through scan, so their nodes are
                    // never merged by it.
                    AddPointPairBeams( pointPairs, settings );
                }
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Earlier pillars in the list absorb later neighbours, one level deep. A neighbour that has
    /// already absorbed others, or was itself absorbed, is left alone, so no absorbed pillar
    /// carries MergedPillars of its own. Only the pillars that were not absorbed are returned.
    /// </summary>
    private List<IIdentifiedItem> MergeNearbyPillars( List<IIdentifiedItem> pillars )
    {
        FSupportLatticeSplitSettings settings = (FSupportLatticeSplitSettings)GetSettings(  );
        // With Diameter 1 and TopJointThicknessMultiplier 2, mergeDistance is 3 and
        // mergeDistanceSquared is 9. The test below compares the plain top-point distance with
        // that 9.
        float mergeDistance = settings.Diameter * settings.TopJointThicknessMultiplier * 1.5f;
        float mergeDistanceSquared = mergeDistance * mergeDistance;
        foreach( IIdentifiedItem pillar in pillars )
        {
            // A pillar already absorbed by an earlier one is skipped, so it cannot collect
            // neighbours of its own.
            if( pillar.IsMerged )
            {
                continue;
            }
            foreach( IIdentifiedItem neighbour in pillar.Neighbours )
            {
                if( neighbour.IsMerged )
                {
                    continue;
                }
                if( neighbour.MergedPillars.Count > 0 )
                {
                    continue;
                }
                // Length is the full 3D distance between top points, compared against
                // mergeDistanceSquared as computed above.
                if( ( neighbour.TopPoint - pillar.TopPoint ).Length(  ) >= mergeDistanceSquared )
                {
                    continue;
                }

                neighbour.IsMerged = true;
                pillar.MergedPillars.Add( neighbour );
            }
        }
        // The returned list is new. The caller's list still holds the absorbed pillars, now
        // flagged IsMerged.
        return pillars.Where( p => !p.IsMerged ).ToList(  );
    }

    /// <summary>
    /// Builds each pillar's nodes in parallel with FootPlacementContext.LayoutNode, then registers
    /// them one pillar at a time. Because registration runs after the parallel loop, node order
    /// follows pillar order whatever the thread timing.
    /// </summary>
    private void LayoutPillars( List<IIdentifiedItem> pillars, FSupportLatticeSplitSettings settings )
    {
        SupportLatticeSplitter.FootPlacementContext context = new SupportLatticeSplitter.FootPlacementContext();
        context.Nodes = pillars;
        context.Settings = settings;
        context.Owner = this;
        {
            Stopwatch layoutTimer = new Stopwatch();
            layoutTimer.Start();
            SupportSphereMesh.EnsureUnitSphere(  );
            // Runs LayoutNode for every index from 0 to Count. Each call writes only to
            // Nodes[index], and reads the height range and settings shared by all calls.
            ParallelRunner.TimedParallelFor( true, 0, context.Nodes.Count, context.LayoutNode );
            foreach( IIdentifiedItem pillar in context.Nodes )
            {
                foreach( BeamNode node in pillar.Joints )
                {
                    // Joints include feet, since LayoutNode adds foot nodes to the same list.
                    AppendNode( node );
                }

                // This is the same condition LayoutNode uses to create tips, so only tips made in
                // this build are registered.
                if( pillar.IsActive && pillar.IsSplit == false && pillar.HasTip )
                {
                    foreach( BeamNode tip in pillar.Tips )
                    {
                        AppendNode( tip );
                    }
                }
            }
            layoutTimer.Stop(  );
            DebugDrawing.LogDebugMessage( "split lattice 3 elapsed: " + layoutTimer.ElapsedMilliseconds );
        }
    }

    /// <summary>
    /// For each pair, the diameter starts at 1.2 times DiameterTop. Very short pairs are skipped
    /// and short pairs get a thinner beam. A pair resting on the base gets a contact and a foot,
    /// any other pair gets two contacts. With DiameterTop 1 the diameter is 1.2: a 0.3 height gap
    /// is skipped (0.3 is at most 0.36), a 0.8 gap gives diameter 0.8, and a 2 gap keeps 1.2.
    /// </summary>
    private void AddPointPairBeams( List<PointPair> pointPairs, FSupportLatticeSplitSettings settings )
    {
        Vector3 bottomPoint = default(Vector3), topPoint = default(Vector3);
        float diameter;
        float heightDifference;
        Stopwatch pairTimer = new Stopwatch();
        pairTimer.Start(  );
        foreach( PointPair pair in pointPairs )
        {
            topPoint = pair.Top;
            bottomPoint = pair.Bottom;
            heightDifference = Math.Abs( topPoint.Height - bottomPoint.Height );
            diameter = settings.DiameterTop * 1.2f;

            if( heightDifference <= 0.3f * diameter )
            {
                continue;
            }

            if( heightDifference <= diameter )
            {
                // diameter times (heightDifference / diameter) equals heightDifference, so the
                // beam is exactly as thick as the pair is tall.
                diameter = diameter * ( heightDifference / diameter );
            }
            // True for any bottom within 0.001 of the base height or below it, so such pairs are
            // anchored with a foot on the base.
            if( bottomPoint.Height - GetModel(  ).GetBaseHeight(  ) < 0.001f )
            {
                BeamNode contactNode = new BeamNode( GetModel(  ), SegmentKind.Contact, topPoint,
                    diameter, 0, AnchorKind.None, 1
                );

                // The foot is raised by the smaller of a quarter of the gap and half of
                // FootHeight. For a gap of 2 and FootHeight 1 that is min(0.5, 0.5), so 0.5 above
                // the base.
                bottomPoint.Height = GetModel(  ).GetBaseHeight(  ) + Math.Min( 0.25f * heightDifference, settings.FootHeight / 2f );
                // The foot is 1.8 times the beam diameter at both ends, with 1.6 times for the
                // last size argument.
                BeamNode footNode = new BeamNode( GetModel(  ), SegmentKind.Foot, bottomPoint,
                    diameter * 1.8f, diameter * 1.8f, AnchorKind.None, diameter * 1.6f
                );
                Connection footLink = new Connection( LinkKind.Pair, footNode, contactNode, -1, Bendable.GetLinkMode( settings.Type ) );

                AppendSegment( footLink );
            }

            else
            {
                BeamNode topNode = new BeamNode( GetModel(  ), SegmentKind.Contact, topPoint,
                    diameter, 0, AnchorKind.None, 1
                );
                BeamNode bottomNode = new BeamNode( GetModel(  ), SegmentKind.Contact, bottomPoint,
                    diameter, 0, AnchorKind.None, 1
                );
                Connection pairLink = new Connection( LinkKind.Pair, topNode, bottomNode, -1, Bendable.GetLinkMode( settings.Type ) );

                AppendSegment( pairLink );
            }
        }
        pairTimer.Stop(  );
        DebugDrawing.LogDebugMessage( "split lattice 4 elapsed: " + pairTimer.ElapsedMilliseconds );
    }

    /// <summary>
    /// First looks for a node at exactly the target position. If none exists, a linear scan returns
    /// the node with the smallest Euclidean distance, keeping the earlier node on ties because of
    /// the strict less-than. An empty list returns null, which callers in BuildSupports test before
    /// linking.
    /// </summary>
    public BeamNode FindClosestNode( List<BeamNode> nodes, Vector3 target )
    {
        SupportLatticeSplitter.TargetPointFilter filter = new SupportLatticeSplitter.TargetPointFilter();
        filter.TargetPoint = target;
        BeamNode exactNode = nodes.Where( filter.MatchesTarget ).FirstOrDefault(  );

        if( exactNode != null )
        {
            return exactNode;
        }

        float closestDistance = float.MaxValue;
        BeamNode closestNode = null;
        foreach( BeamNode node in nodes )
        {
            Vector3 offset = node.GetPosition(  ) - filter.TargetPoint;
            float distance = offset.Length(  );
            if( distance < closestDistance )
            {
                closestNode = node;
                closestDistance = distance;
            }
        }
        return closestNode;
    }

    /// <summary>
    /// Applies new settings to existing nodes. Contact and tip diameters, foot sizes and the top
    /// joint thickness are updated. Top joints are rescaled by the ratio of new to old multiplier,
    /// so the old settings must be read before StoreSettings replaces them.
    /// </summary>
    public override void OnSettingsChanged( FAttachedObjectSettings newSettings )
    {
        FSupportLatticeSplitSettings settings = (FSupportLatticeSplitSettings)newSettings;
        // Starts as the new settings, so with nothing stored yet the ratio of top-joint
        // multipliers below is 1 and joints keep their size.
        FSupportLatticeSplitSettings previousSettings = (FSupportLatticeSplitSettings)newSettings;
        if( GetSettings(  ) != null )
        {
            previousSettings = (FSupportLatticeSplitSettings)GetSettings(  );
        }
        // The old settings must be read before this call replaces them.
        StoreSettings( settings );

        // Each Contact node takes DiameterTop, and only its first connection is rewidened: Pair
        // links get DiameterTop and every other kind gets TipBeamDiameter, matching how
        // BuildSupports and AddPointPairBeams created them.
        foreach( BeamNode node in GetNodes(  ).Where( n => n.GetKind(  ) == SegmentKind.Contact ) )
        {
            node.ChangeDiameter( settings.DiameterTop, false );
            Connection link = node.GetConnections(  ).FirstOrDefault(  );
            if( link == null )
            {
                continue;
            }
            if( link.GetOwner(  ) == LinkKind.Pair )
            {
                link.ApplyWidth( link.IsTwoPointLine( node ), settings.DiameterTop );
            }
            else
            {
                link.ApplyWidth( link.IsTwoPointLine( node ), settings.TipBeamDiameter );
            }
        }

        // Tip nodes follow the same width rule as contacts, keyed on the kind of their first
        // connection.
        foreach( BeamNode node in GetNodes(  ).Where( n => n.GetKind(  ) == SegmentKind.Tip ) )
        {
            node.ChangeDiameter( settings.DiameterTop, false );
            Connection link = node.GetConnections(  ).FirstOrDefault(  );
            if( link != null )
            {
                if( link.GetOwner(  ) == LinkKind.Pair )
                {
                    link.ApplyWidth( link.IsTwoPointLine( node ), settings.DiameterTop );
                }
                else
                {
                    link.ApplyWidth( link.IsTwoPointLine( node ), settings.TipBeamDiameter );
                }
            }
        }

        // With absolute diameters every foot takes the fixed bottom and top values. Otherwise the
        // bottom is 1.4 times the foot's current value and the top keeps that value, so a value of
        // 1 gives 1.4 and 1. Both branches set the height to FootHeight.
        if( settings.UseAbsoluteFootDiameters )
        {
            #region set foot segments diameters
            foreach( BeamNode node in GetNodes(  ).Where( n => n.GetKind(  ) == SegmentKind.Foot ) )
            {
                node.Resize( settings.DiameterFootBottom, settings.DiameterFootTop, settings.FootHeight );
            }
            #endregion
        }
        else
        {
            #region set foot segments diameters
            foreach( BeamNode node in GetNodes(  ).Where( n => n.GetKind(  ) == SegmentKind.Foot ) )
            {
                node.Resize( node.pwm(  ) * 1.4f, node.pwm(  ), settings.FootHeight );
            }
            #endregion
        }

        #region update joint thickness
        // Contact links end at the crown joint. Several contacts of merged pillars can share one
        // crown, so the set makes sure each joint is scaled only once. For example, a multiplier
        // change from 2 to 3 scales by 1.5.
        HashSet<BeamNode> rescaledJoints = new HashSet<BeamNode>(  );
        foreach( Connection link in GetSegments(  ).Where( l => l.GetOwner(  ) == LinkKind.Contact ) )
        {
            foreach( BeamNode node in link.GetPoints(  ).Where( n => n.GetKind(  ) != SegmentKind.Contact ) )
            {
                if( !rescaledJoints.Add( node ) )
                {
                    continue;
                }
                node.Scale( settings.TopJointThicknessMultiplier / previousSettings.TopJointThicknessMultiplier, true, false );
            }
        }
        #endregion
    }

    /// <summary>
    /// Only widens the range, so a caller wanting a fresh range must reset maximumZ and minimumZ
    /// first, as BuildSupports does.
    /// </summary>
    public void UpdateHeightRange( List<IIdentifiedItem> pillars )
    {
        foreach( IIdentifiedItem pillar in pillars )
        {
            if( pillar.TopHeight > maximumZ )
            {
                maximumZ = pillar.TopHeight;
            }
            if( pillar.BottomHeight < minimumZ )
            {
                minimumZ = pillar.BottomHeight;
            }
        }
    }

    /// <summary>
    /// Pillars get wider toward their bottom when DiameterScaleFactor is not 1. Taller pillars,
    /// relative to the whole range, get more extra width. With Diameter 1, factor 2, a global range
    /// of 0 to 10 and a pillar from 2 to 10, extra is 8/10 times 1 times 1, which is 0.8. Height 2
    /// gives 1.8, height 6 gives 1.4 and height 10 gives 1.0. Heights outside the pillar are not
    /// clamped.
    /// </summary>
    public float InterpolateDiameter( IIdentifiedItem pillar, float height, FSupportLatticeSplitSettings settings )
    {
        if( settings.DiameterScaleFactor != 1 )
        {
            // A zero span in the global or pillar range would divide by zero, so the full bottom
            // width Diameter times DiameterScaleFactor is returned after logging.
            if( maximumZ - minimumZ == 0 )
            {
                DebugDrawing.LogDebugMessage( "error 1482 - maximumZ - minimumZ is 0" );
                return settings.Diameter * settings.DiameterScaleFactor;
            }
            if( pillar.TopHeight - pillar.BottomHeight == 0 )
            {
                DebugDrawing.LogDebugMessage( "error 1483 - abutment.zMax - abutment.zMin is 0 " );
                return settings.Diameter * settings.DiameterScaleFactor;
            }
            float extraDiameter = ( pillar.TopHeight - pillar.BottomHeight ) / ( maximumZ - minimumZ ) * ( settings.DiameterScaleFactor - 1 ) * settings.Diameter;
            return settings.Diameter + ( 1f - ( height - pillar.BottomHeight ) / ( pillar.TopHeight - pillar.BottomHeight ) ) * extraDiameter;
        }

        return settings.Diameter;
    }

    /// <summary>
    /// Recursive. Each call rebuilds bands and candidate edges for the given pillars and stops when
    /// no pillar has any edge. Otherwise, taking the highest split point first, each free pillar
    /// tries its cheapest edges until one passes the grid test and splits the pillar onto the
    /// edge's two pillars. Pillars that stay unsplit and were not ruled out go into the next call
    /// with depth plus one.
    /// </summary>
    public void AssignBeamSegments( List<IIdentifiedItem> pillars, int depth, SignedDistanceGrid grid )
    {
        FSupportLatticeSplitSettings settings = (FSupportLatticeSplitSettings)GetSettings(  );
        foreach( IIdentifiedItem pillar in pillars )
        {
            // HasBraces marks a pillar used as a split partner during this call. It is cleared on
            // every call, so a partner can serve again in a later call.
            pillar.Visited = false;
            pillar.HasBraces = false;

            neighborTimer.Start(  );
            // Pillars that are already split, ruled out, without a tip or absorbed cannot serve as
            // partners.
            List<IIdentifiedItem> candidates = pillar.Neighbours.Where( p =>
                !p.IsSplit && !p.HasBeamSegments && p.HasTip && !p.IsMerged ).ToList(  );
            FindNeighbourBraces( candidates, pillar );
            neighborTimer.Stop(  );
            beamTimer.Start( );
            List<CurveEdge> edges = BuildBraceList( pillar.NeighbourBands, pillar );
            pillar.BraceEdges = edges;
            beamTimer.Stop( );
        }

        // Base case of the recursion: no pillar has any candidate edge left.
        if ( pillars.Sum( p => p.BraceEdges.Count ) == 0 )
        {
            return;
        }

        // Reorders a local copy, so the caller's list order is unchanged.
        pillars = pillars.OrderByDescending( p => p.SplitPoint.Height ).ToList(  );
        orderTimer.Start( );
        foreach ( IIdentifiedItem t in pillars )
        {
            // A pillar that already serves as a partner in this call is not split itself.
            if ( t.BraceEdges.Count > 0 && 
            t.HasBraces == false )
            {
                /* check that there aren't existing bridges where joints would need to be drilled
                over if a vertical pillar was added*/
                CurveEdge edge = t.BraceEdges.FirstOrDefault(  );
                // At most 10 edges are tried. If all 10 collide, or the edges run out, collides
                // stays true and the pillar is ruled out below.
                bool searching = true;
                bool collides = false;
                int attempts = 0;
                while ( searching && attempts < 10 )
                {
                    // All three points are lowered by the edge thickness before the grid test,
                    // matching where they will sit if the split is accepted.
                    Vector3 fromPoint = new Vector3 ( edge.From.SupportPoint.X, edge.From.SupportPoint.Y, edge.From.SupportPoint.Height - edge.Thickness );
                    Vector3 toPoint = new Vector3 ( edge.To.SupportPoint.X, edge.To.SupportPoint.Y, edge.To.SupportPoint.Height - edge.Thickness );
                    Vector3 splitPoint = new Vector3 ( t.SplitPoint.X, t.SplitPoint.Y, t.SplitPoint.Height - edge.Thickness );
                    collides = false;
                    collisionTimer.Start(  );
                    collides = grid.ClipSegment( new PointPair { From = splitPoint, To = fromPoint }, settings.Diameter, null );
                    if ( collides == false )
                    {
                        collides = grid.ClipSegment( new PointPair { From = splitPoint, To = toPoint }, settings.Diameter, null );
                    }
                    collisionTimer.Stop(  );

                    attempts++;
                    if ( collides == false )
                    {
                        searching = false;
                    }
                    else
                    {
                        // A failed edge is removed from BraceEdges for good, so later calls do not
                        // try it again.
                        t.BraceEdges.Remove( edge );
                        if ( t.BraceEdges.Count > 0 )
                        {
                            edge = t.BraceEdges.FirstOrDefault(  );
                            searching = true;
                        }
                        else
                        {
                            searching = false;
                        }
                    }
                }

                if ( collides )
                {
                    // Ruled-out pillars are dropped from partner candidates and from the recursive
                    // call.
                    t.HasBeamSegments = true;
                }
                else if ( !edge.From.Pillar.IsSplit && !edge.To.Pillar.IsSplit )
                {
                    // For example, with thickness 0.5 a split point at 10 moves to 9.5, and each
                    // support point drops by 0.5. A partner's own split point is then lowered to
                    // its support point if it sat above it.
                    t.SplitPoint.Height -= edge.Thickness;
                    edge.From.SupportPoint.Height -= edge.Thickness;
                    edge.To.SupportPoint.Height -= edge.Thickness;
                    if ( edge.From.Pillar.SplitPoint.Height > edge.From.SupportPoint.Height )
                    {
                        edge.From.Pillar.SplitPoint.Height = edge.From.SupportPoint.Height;
                    }

                    if ( edge.To.Pillar.SplitPoint.Height > edge.To.SupportPoint.Height )
                    {
                        edge.To.Pillar.SplitPoint.Height = edge.To.SupportPoint.Height;
                    }

                    t.FirstPartnerPoint = edge.From.SupportPoint;
                    t.SecondPartnerPoint = edge.To.SupportPoint;
                    t.FirstPartner = edge.From.Pillar;
                    t.SecondPartner = edge.To.Pillar;
                    // When either edge pillar is already split, none of this happens, and the
                    // pillar stays a candidate for the next call.
                    t.IsSplit = true;
                    t.SplitDepth = depth;
                    edge.From.Pillar.HasBraces = true;
                    edge.To.Pillar.HasBraces = true;
                    t.PathPoints.Add(t.SplitPoint);
                    edge.From.Pillar.PathPoints.Add(edge.From.SupportPoint);
                    edge.To.Pillar.PathPoints.Add(edge.To.SupportPoint);
                }
            }
        }
        orderTimer.Stop(  );
        depth++;
        // Only pillars neither split nor ruled out recurse, so each call works on a smaller or
        // equal set with fresh bands and edges.
        AssignBeamSegments( pillars.Where( p => !p.IsSplit && !p.HasBeamSegments ).ToList(  ), depth, grid );
    }

    /// <summary>
    /// Rebuilds pillar.NeighbourBands with candidates whose tops lie less than 6 times Diameter
    /// away in x and y. Each band records the point on the other pillar that a 45-degree line from
    /// this pillar's split point would reach.
    /// </summary>
    public void FindNeighbourBraces( List<IIdentifiedItem> candidates, IIdentifiedItem pillar )
    {
        FSupportLatticeSplitSettings settings = (FSupportLatticeSplitSettings)GetSettings(  );
        float searchRange = 6 * settings.Diameter;
        Vector2 offset;
        float distanceSquared;
        Vector3 bandPoint;

        float searchRangeSquared = searchRange * searchRange;
        pillar.NeighbourBands = new List<ValueBand>();

        foreach( IIdentifiedItem other in candidates )
        {
            if( pillar == other )
            {
                continue;
            }
            // These two tests only reject pillars lying far in the positive x or y direction.
            // Pillars far on the negative side are removed by the squared-distance test below.
            if( other.TopPoint.X - pillar.TopPoint.X > searchRange )
            {
                continue;
            }

            if( other.TopPoint.Y - pillar.TopPoint.Y > searchRange )
            {
                continue;
            }

            offset = other.TopPoint.Xy(  ) - pillar.TopPoint.Xy(  );
            distanceSquared = offset.LengthSquared(  );
            if( distanceSquared >= searchRangeSquared )
            {
                continue;
            }

            // The height drops by the horizontal distance. A split point at 10 and a neighbour 3
            // away give a band point at height 7.
            bandPoint = new Vector3(other.TopPoint.X, other.TopPoint.Y,
                pillar.SplitPoint.Height - offset.Length(  ));
            // The band point must lie strictly between the other pillar's bottom plus its full
            // bottom width and its top plus Density.
            float upperLimit = other.TopPoint.Height + settings.Density;
            float lowerLimit = other.BottomPoint.Height + ( settings.Diameter * settings.DiameterScaleFactor );
            if( bandPoint.Height >= upperLimit )
            {
                continue;
            }

            if( bandPoint.Height <= lowerLimit )
            {
                continue;
            }

            // Direction from this pillar to the other, in degrees from Atan2. BuildBraceList pairs
            // bands whose directions are roughly opposite.
            float angle = (float)Math.Atan2( offset.Y, offset.X ) * MathUtil.Rad2Deg;

            pillar.NeighbourBands.Add( new ValueBand( other, (float)Math.Sqrt( distanceSquared ), bandPoint, angle, settings.Density ) );
        }
    }

    /// <summary>
    /// Pairs each band with every band whose direction lies within 30 degrees of its opposite. This
    /// pillar then sits between two neighbours. A pair can appear in both orders, as a with b and b
    /// with a. Edges are weighted by the sum of both distances and returned lightest first, so the
    /// closest pairs are tried first.
    /// </summary>
    public List<CurveEdge> BuildBraceList( List<ValueBand> bands, IIdentifiedItem pillar )
    {
        List<CurveEdge> edges = new List<CurveEdge>(  );
        foreach( ValueBand band in bands )
        {
            float maxAngle = MathUtil.NormalizeAngle180( band.Angle + 180f + 30f );
            float minAngle = MathUtil.NormalizeAngle180( band.Angle + 180f - 30f );
            // When the normalized minimum exceeds the maximum, the window wraps through plus or
            // minus 180, so the test becomes an OR. For a band at angle 0, the window is 180 plus
            // or minus 30.
            List<ValueBand> opposite = bands.Where( b => minAngle <= maxAngle ? ( b.Angle <= maxAngle && b.Angle >= minAngle ) : ( b.Angle <= maxAngle || b.Angle >= minAngle ) )
                .OrderBy( b => b.Distance ).ToList(  );
            if( opposite.Count > 0 )
            {
                foreach( ValueBand other in opposite )
                {
                    float thickness = Math.Max( other.Thickness, band.Thickness );
                    // An edge is dropped if lowering either support point by the thickness would
                    // reach that pillar's bottom point.
                    if( other.SupportPoint.Height - thickness <= other.Pillar.BottomPoint.Height )
                    {
                        continue;
                    }
                    if( band.SupportPoint.Height - thickness <= band.Pillar.BottomPoint.Height )
                    {
                        continue;
                    }
                    edges.Add( new CurveEdge( band, other, band.Distance + other.Distance, thickness ) );
                }
            }
        }
        return edges.OrderBy( e => e.Weight ).ToList(  );
    }

    /// <summary>
    /// Compares heights only, with both bounds included.
    /// </summary>
    public bool IsWithinRange( Vector3 point, Vector3 bottom, Vector3 top )
    {
        if( point.Height <= top.Height )
        {
            if( point.Height >= bottom.Height )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For each brace range of each pillar, it scores other pillars at a horizontal distance
    /// between 1.5 times the bottom width and 10 times Diameter. It then adds braces to the best
    /// one and at most one other. The score comes from a zigzag walk that drops alternately on each
    /// pillar by the horizontal distance, giving 45-degree steps, and counts the steps where both
    /// points are inside their ranges.
    /// </summary>
    public void PlaceTipBraces( List<IIdentifiedItem> pillars )
    {
        List<BraceCandidate> candidates;
        FSupportLatticeSplitSettings settings = (FSupportLatticeSplitSettings)GetSettings(  );

        float maximumDistance = 10 * settings.Diameter;
        foreach( IIdentifiedItem pillar in pillars )
        {
            SupportLatticeSplitter.BeamRouteContext context = new SupportLatticeSplitter.BeamRouteContext();
            context.CurrentNode = pillar;

            foreach( PointPair range in context.CurrentNode.GetBraceRanges( settings ) )
            {
                Vector3 rangeTop = range.Top;
                Vector3 rangeBottom = range.Bottom;

                candidates = new List<BraceCandidate>( );

                foreach( IIdentifiedItem other in pillars.Where( context.IsOtherNode ) )
                {
                    float distance = ( other.TopPoint.Xy(  ) - context.CurrentNode.TopPoint.Xy(  ) ).Length(  );
                    if( distance >= maximumDistance || distance <= ( 1.5f * settings.Diameter * settings.DiameterScaleFactor) )
                    {
                        continue;
                    }

                    Vector3 otherTop = other.TopPoint;
                    Vector3 otherBottom = other.GetLowerEnd( settings );
                    Vector3 ownPoint = rangeTop;
                    Vector3 otherPoint = otherTop;
                    int hits = 0;
                    int step = 0;
                    bool done = false;
                    // Example with distance 2, own range from 4 to 10, other top 9 and bottom 0:
                    // other goes to 8, own to 6, other to 4, and own to 2 ends the walk. That
                    // gives 3 hits, since the last step, with own at 2, is outside the range.
                    while( done == false )
                    {
                        if( step % 2 == 0 )
                        {
                            otherPoint.Height = ownPoint.Height - distance;
                        }
                        else
                        {
                            ownPoint.Height = otherPoint.Height - distance;
                        }
                        // The walk ends once either point falls below its lower bound, and that
                        // last step is still tested for a hit.
                        if( otherPoint.Height < otherBottom.Height ||
                           ownPoint.Height < rangeBottom.Height )
                        {
                            done = true;
                        }
                        else
                        {
                            step++;
                        }
                        if( IsWithinRange( otherPoint, otherBottom, otherTop ) && IsWithinRange( ownPoint, rangeBottom, rangeTop ) )
                        {
                            hits++;
                        }
                    }
                    if ( hits > 0 )
                    {
                        candidates.Add( new BraceCandidate( other, hits, distance ) );
                    }
                }

                if ( candidates.Count <= 0 )
                {
                    continue;
                }
                List<BraceCandidate> chosen = new List<BraceCandidate>();
                // The highest score always wins a brace. Score comes from BraceCandidate's own
                // calculation.
                BraceCandidate best = candidates.OrderByDescending( c => c.Score ).First(  );
                chosen.Add( best );

                if ( candidates.Count > 1 )
                {
                    List<BraceCandidate> freeCandidates = new List<BraceCandidate>();
                    foreach( BraceCandidate candidate in candidates.OrderByDescending( c => c.Score ).Skip( 1 ) )
                    {
                        // The second pick is the best remaining candidate with no brace yet
                        // touching the current pillar, so two braces do not go to the same
                        // partner.
                        if( candidate.Pillar.Braces.Count( context.TouchesCurrentNode ) != 0 )
                        {
                            continue;
                        }

                        freeCandidates.Add( candidate );
                    }

                    if( freeCandidates.Count > 0 )
                    {
                        chosen.Add( freeCandidates.First(  ) );
                    }
                }

                // Each chosen pillar is walked with the same zigzag, and a brace is made at every
                // step where both points are inside their ranges, unless it is blocked.
                foreach( BraceCandidate selected in chosen )
                {
                    Vector3 targetTop = selected.Pillar.TopPoint;
                    Vector3 targetBottom = selected.Pillar.GetLowerEnd(settings);

                    Vector3 startPoint = rangeTop;
                    Vector3 endPoint = targetTop;
                    int braceStep = 0;
                    bool finished = false;
                    while( finished == false )
                    {
                        if( braceStep % 2 == 0 )
                        {
                            endPoint.Height = startPoint.Height - selected.Distance;
                        }
                        else
                        {
                            startPoint.Height = endPoint.Height - selected.Distance;
                        }
                        if( endPoint.Height < targetBottom.Height ||
                            startPoint.Height < rangeBottom.Height )
                        {
                            finished = true;
                        }
                        else
                        {
                            braceStep++;
                        }

                        float ownDiameter = InterpolateDiameter( context.CurrentNode, startPoint.Height, settings )*4;
                        float otherDiameter = InterpolateDiameter( selected.Pillar, endPoint.Height, settings )*4;
                        // Clearance is four times the larger interpolated diameter at the two
                        // heights. Braces closer than that to an existing brace, in either
                        // orientation, are refused.
                        float clearance = Math.Max( ownDiameter, otherDiameter );
                        if ( IsWithinRange( endPoint, targetBottom, targetTop) && IsWithinRange( startPoint, rangeBottom, rangeTop ) )
                        {
                            bool blocked = false;
                            // New braces join CurrentNode.Braces at once, so later steps of the
                            // same walk are checked against them too.
                            foreach( BraceLink existing in context.CurrentNode.Braces )
                            {
                                if ( Math.Abs( existing.SourceLink(  ).Height - startPoint.Height ) < clearance && 
                                     Math.Abs( existing.TargetLink(  ).Height - endPoint.Height ) < clearance )
                                {
                                    blocked = true;
                                }
                                if( Math.Abs( existing.SourceLink(  ).Height - endPoint.Height ) < clearance && 
                                    Math.Abs( existing.TargetLink(  ).Height - startPoint.Height ) < clearance )
                                {
                                    blocked = true;
                                }
                            }
                            foreach( BraceLink existing in selected.Pillar.Braces )
                            {
                                if( Math.Abs( existing.SourceLink(  ).Height - endPoint.Height ) < clearance && 
                                    Math.Abs( existing.TargetLink(  ).Height - startPoint.Height ) < clearance )
                                {
                                    blocked = true;
                                }

                                if( Math.Abs( existing.SourceLink(  ).Height - startPoint.Height ) < clearance && 
                                    Math.Abs( existing.TargetLink(  ).Height - endPoint.Height ) < clearance )
                                {
                                    blocked = true;
                                }
                            }

                            // Compared with absolute height rather than the base height, so braces
                            // below the clearance value are refused.
                            if( endPoint.Height < clearance ||
                                startPoint.Height < clearance )
                            {
                                blocked = true;
                            }

                            // Refuses a brace that falls away from a point within Diameter of a
                            // split pillar's split point, where the split braces already attach.
                            if ( context.CurrentNode.IsSplit 
                            && Math.Abs( startPoint.Height - context.CurrentNode.SplitPoint.Height ) < settings.Diameter 
                            && startPoint.Height > endPoint.Height )
                            {
                                blocked = true;
                            }

                            if( selected.Pillar.IsSplit 
                            && Math.Abs( endPoint.Height - selected.Pillar.SplitPoint.Height ) < settings.Diameter 
                            && endPoint.Height > startPoint.Height )
                            {
                                blocked = true;
                            }

                            if( blocked == false )
                            {
                                // The brace is only stored on the current pillar. Other pillars
                                // see it only through TouchesCurrentNode scans of their own
                                // Braces.
                                BraceLink brace = new BraceLink( context.CurrentNode, selected.Pillar, startPoint, endPoint );
                                context.CurrentNode.Braces.Add( brace );
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks path points in blue and draws a pink line from each top point to Position. Split
    /// pillars get lines from the split point to both partner points, in a green shade by depth: 1
    /// is green, 2 is dark green and any other depth light green. Unsplit pillars get a line from
    /// top to bottom.
    /// </summary>
    private void DrawDebugPillars( List<IIdentifiedItem> pillars )
    {
        foreach( IIdentifiedItem pillar in pillars )
        {
            foreach( Vector3 point in pillar.PathPoints )
            {
                DebugDrawing.DrawPoint( point, false, SKColors.DarkBlue, 10f, null );
            }
            DebugDrawing.AddLine( new ArrowLine( pillar.TopPoint, pillar.Position, SKColors.Pink, null, 1f, false, false ) );
            if( pillar.IsSplit )
            {
                SKColor color = SKColors.LightGreen;
                if( pillar.SplitDepth == 1 )
                {
                    color = SKColors.Green;
                }
                else if( pillar.SplitDepth == 2 )
                {
                    color = SKColors.DarkGreen;
                }

                DebugDrawing.AddLine( new ArrowLine( pillar.SplitPoint, pillar.FirstPartnerPoint, color, null, 1f, false, false ) );
                DebugDrawing.AddLine( new ArrowLine( pillar.SplitPoint, pillar.SecondPartnerPoint, color, null, 1f, false, false ) );
                DebugDrawing.AddLine( new ArrowLine( pillar.SplitPoint, pillar.TopPoint, SKColors.Black, null, 1f, false, false ) );
                continue;
            }

            DebugDrawing.AddLine( new ArrowLine( pillar.TopPoint, pillar.BottomPoint, SKColors.Black, null, 1f, false, false ) );
        }
    }

    /// <summary>
    /// Handles links colored IntersectingSupportColor whose upper end is not a contact, highest
    /// first. A link that is now clear is recolored. Otherwise its ends are shifted sideways
    /// through a fixed list of offsets until the grid test passes, and a moved lower node drags its
    /// foot along. Links that cannot be moved are recolored at the end from a final grid test.
    /// </summary>
    public void RouteSupportLines( SignedDistanceGrid grid, float maximumAngle )
    {
        List<Connection> pending = new List<Connection>();

        foreach( Connection link in GetSegments(  ) )
        {
            if( link.GetShape(  ).GetColor(  ) != AppSettings.GetAppSettings(  ).IntersectingSupportColor )
            {
                continue;
            }
            if( link.GetHigherEndpoint(  ).GetKind(  ) != SegmentKind.Contact )
            {
                pending.Add( link );
            }
        }
        List<Connection> resolved = new List<Connection>();
        // The first 32 offsets are the 8 compass directions at 0.5, 1, 2 and 3, scaled by the node
        // value. The second 32 repeat them. The first half moves only the upper node, the second
        // half also moves the lower node unless it is a tip.
        Vector3[] offsets =
        {
            new Vector3(0.5f, 0f, 0f),
            new Vector3(-0.5f, 0f, 0f),
            new Vector3(0f, -0.5f, 0f),
            new Vector3(0f, 0.5f, 0f),
            new Vector3(0.5f, 0.5f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f),
            new Vector3(-0.5f, 0.5f, 0f),
            new Vector3(1f, 0f, 0f),
            new Vector3(-1f, 0f, 0f),
            new Vector3(0f, -1f, 0f),
            new Vector3(0f, 1f, 0f),
            new Vector3(1f, 1f, 0f),
            new Vector3(-1f, -1f, 0f),
            new Vector3(1f, -1f, 0f),
            new Vector3(-1f, 1f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(-2f, 0f, 0f),
            new Vector3(0f, -2f, 0f),
            new Vector3(0f, 2f, 0f),
            new Vector3(2f, 2f, 0f),
            new Vector3(-2f, -2f, 0f),
            new Vector3(2f, -2f, 0f),
            new Vector3(-2f, 2f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(-3f, 0f, 0f),
            new Vector3(0f, -3f, 0f),
            new Vector3(0f, 3f, 0f),
            new Vector3(3f, 3f, 0f),
            new Vector3(-3f, -3f, 0f),
            new Vector3(3f, -3f, 0f),
            new Vector3(-3f, 3f, 0f),
            new Vector3(0.5f, 0f, 0f),
            new Vector3(-0.5f, 0f, 0f),
            new Vector3(0f, -0.5f, 0f),
            new Vector3(0f, 0.5f, 0f),
            new Vector3(0.5f, 0.5f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f),
            new Vector3(-0.5f, 0.5f, 0f),
            new Vector3(1f, 0f, 0f),
            new Vector3(-1f, 0f, 0f),
            new Vector3(0f, -1f, 0f),
            new Vector3(0f, 1f, 0f),
            new Vector3(1f, 1f, 0f),
            new Vector3(-1f, -1f, 0f),
            new Vector3(1f, -1f, 0f),
            new Vector3(-1f, 1f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(-2f, 0f, 0f),
            new Vector3(0f, -2f, 0f),
            new Vector3(0f, 2f, 0f),
            new Vector3(2f, 2f, 0f),
            new Vector3(-2f, -2f, 0f),
            new Vector3(2f, -2f, 0f),
            new Vector3(-2f, 2f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(-3f, 0f, 0f),
            new Vector3(0f, -3f, 0f),
            new Vector3(0f, 3f, 0f),
            new Vector3(3f, 3f, 0f),
            new Vector3(-3f, -3f, 0f),
            new Vector3(3f, -3f, 0f),
            new Vector3(-3f, 3f, 0f)
        };

        while( pending.Count > 0 )
        {
            float radius;
            SupportLatticeSplitter.PlacementPair pair = new SupportLatticeSplitter.PlacementPair();
            // The list is sorted again on every pass before the highest remaining link is taken.
            pending = pending.OrderByDescending( c => c.GetHigherEndpoint(  ).GetPosition(  ).Height ).ToList(  );

            Connection current = pending.First(  );
            pending.RemoveAt( 0 );

            pair.FirstBeam = current.GetLowerEndpoint(  );
            pair.SecondBeam = current.GetHigherEndpoint(  );
            // The radius for the grid test is half the larger node value of the two ends.
            radius = Math.Max( pair.FirstBeam.pwm(  ), pair.SecondBeam.pwm(  ) ) / 2;
            // A link that no longer clips the grid is simply recolored and no move is tried.
            if( grid.ClipSegment( pair.FirstBeam.GetPosition(  ), pair.SecondBeam.GetPosition(  ), radius, null ) == false )
            {
                current.GetShape(  ).SetSafeColor( AppSettings.GetAppSettings(  ).NodeLineColor );
                continue;
            }

            bool isTipNode = pair.FirstBeam.GetKind(  ) == SegmentKind.Tip;
            FindNodesAbove( pair.FirstBeam );
            FindNodesBelow( pair.SecondBeam );
            #region gather neighbors

            // Neighbours of each end exclude the other end by id, so a link's own endpoints never
            // block each other.
            List<BeamNode> secondNeighbours = FindNeighbourNodes( pair.SecondBeam ).Where( pair.IsOtherGuid ).ToList(  );
            List<BeamNode> firstNeighbours = FindNeighbourNodes( pair.FirstBeam ).Where( pair.DiffersFromSecond ).ToList(  );
            #endregion

            bool moved = false;

            for( int index = 0; index < offsets.Length; index++ )
            {
                // For example, a node value of 0.6 and offset (2,-2,0) give a candidate 1.2 along
                // x and -1.2 along y from the current position.
                Vector3 secondCandidate = pair.SecondBeam.GetPosition(  ) + ( offsets[index] * pair.SecondBeam.pwm(  ) );
                float secondRadius = pair.SecondBeam.pwm(  );

                bool blocked = false;
                foreach( BeamNode neighbour in secondNeighbours )
                {
                    float horizontalDistance = ( neighbour.GetPosition(  ).Xy(  ) - secondCandidate.Xy(  ) ).Length(  );
                    float verticalDistance = Math.Abs( neighbour.GetPosition(  ).Height - secondCandidate.Height );
                    // A neighbour blocks the candidate when the line between them is flatter than
                    // half of maximumAngle. With maximumAngle 90 the limit is 45 degrees, so a
                    // neighbour 2 away sideways and 1 in height (about 26.6 degrees) blocks.
                    // Neighbours at exactly the same height, or straight above or below, never
                    // block.
                    if( horizontalDistance > 0 && verticalDistance > 0 )
                    {
                        float angle = (float)Math.Atan( verticalDistance / horizontalDistance ) * MathUtil.Rad2Deg;

                        if( angle < ( maximumAngle * .5f ) )
                        {
                            blocked = true;
                        }
                    }
                }
                if( blocked == false )
                {
                    float firstRadius = pair.FirstBeam.pwm(  );
                    // Offsets in the second half also move the lower node, so its new spot must
                    // pass the same slope test against its own neighbours.
                    if( index >= offsets.Length / 2 )
                    {
                        Vector3 firstCandidate = pair.FirstBeam.GetPosition(  ) + ( offsets[index] * pair.FirstBeam.pwm(  ) );
                        blocked = false;
                        foreach( BeamNode firstNeighbour in firstNeighbours )
                        {
                            float horizontal = ( firstNeighbour.GetPosition(  ).Xy(  ) - firstCandidate.Xy(  ) ).Length(  );
                            float vertical = Math.Abs( firstNeighbour.GetPosition(  ).Height - firstCandidate.Height );
                            if( !( horizontal > 0 ) || !( vertical > 0 ) ||
                                !( (float)Math.Atan( vertical / horizontal ) * MathUtil.Rad2Deg < ( maximumAngle * .5f ) ) )
                            {
                                continue;
                            }

                            blocked = true;
                        }

                        if( blocked )
                        {
                            continue;
                        }
                    }

                    Vector3 secondShift = offsets[index] * secondRadius;
                    Vector3 firstShift = offsets[index] * firstRadius;
                    pair.SecondBeam.Move( secondShift, Guid.Empty, false );
                    if (index >= offsets.Length / 2 
                        && isTipNode == false )
                    {
                        pair.FirstBeam.Move( firstShift, Guid.Empty, false );
                    }
                    // If the moved link still clips, both moves are undone before the next offset
                    // is tried.
                    if (grid.ClipSegment( pair.FirstBeam.GetPosition(  ), 
                        pair.SecondBeam.GetPosition(  ), radius, null ) )
                    {
                        pair.SecondBeam.Move( -secondShift, Guid.Empty, false );

                        if( index >= offsets.Length / 2 && isTipNode == false )
                        {
                            pair.FirstBeam.Move( -firstShift, Guid.Empty, false );
                        }
                        continue;
                    }

                    current.GetShape(  ).SetSafeColor( AppSettings.GetAppSettings(  ).NodeLineColor );
                    moved = true;

                    // On success, a lower node linked by a Trunk to a foot pulls that foot under
                    // itself in x and y only. A node at (5,5,3) and a foot at (4,5,0.5) give a
                    // foot move of (1,0,0).
                    if ( pair.FirstBeam.GetConnections(  ).Count( l => l.GetOwner(  ) == LinkKind.Trunk )
                         <= 0 )
                    {
                        break;
                    }
                    Connection trunk = pair.FirstBeam.GetConnections(  ).FirstOrDefault( l => l.GetOwner(  ) == LinkKind.Trunk 
                    );
                    if( trunk.GetPoints(  ).Count( n => n.GetKind(  ) == SegmentKind.Foot ) <=
                        0 )
                    {
                        break;
                    }
                    BeamNode foot = trunk.GetPoints(  ).FirstOrDefault( n => n.GetKind(  ) == SegmentKind.Foot 
                    );
                    Vector3 footOffset = pair.FirstBeam.GetPosition(  ) - foot.GetPosition(  );
                    footOffset.Height = 0.0f;
                    foot.Move( footOffset, Guid.Empty, false );
                    // Only the first offset that works is used.
                    break;
                }
            }
            // A link with no working offset is left where it is and checked again below.
            if( moved == false )
            {
                resolved.Add( current );
            }
        }

        foreach( Connection link in resolved )
        {
            // Uses the first and last points of the link with half the larger node value, the same
            // rule as for the pending links.
            float linkRadius = ( Math.Max( link.GetPoints(  ).First(  ).pwm(  ), link.GetPoints(  ).Last(  ).pwm(  ) ) / 2 );
            if( grid.ClipSegment( 
                link.GetPoints(  ).First(  ).GetPosition(  ), link.GetPoints(  ).Last(  ).GetPosition(  ), linkRadius, null ) )
            {
                link.GetShape(  ).SetSafeColor( AppSettings.GetAppSettings(  ).IntersectingSupportColor );
                continue;
            }
            link.GetShape(  ).SetSafeColor( AppSettings.GetAppSettings(  ).NodeLineColor );
        }
    }

    /// <summary>
    /// Matches by exact Vector3 equality with no tolerance, so FindClosestNode only takes this path
    /// for a node at exactly the target position.
    /// </summary>
    sealed private class TargetPointFilter
    {
        public Vector3 TargetPoint;
        internal bool MatchesTarget( BeamNode node )
        {
            if( node.GetPosition(  ) == TargetPoint )
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Holds the pillar being processed in PlaceTipBraces so its LINQ filters can exclude it or
    /// find braces touching it.
    /// </summary>
    sealed private class BeamRouteContext
    {
        public IIdentifiedItem CurrentNode;
        internal bool IsOtherNode( IIdentifiedItem node )
        {
            if( node != CurrentNode )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the current pillar is at either end of the brace.
        /// </summary>
        internal bool TouchesCurrentNode( BraceLink brace )
        {
            if( brace.SourcePort(  ) == CurrentNode || brace.TargetPort(  ) == CurrentNode )
            {
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Holds the inputs every LayoutNode call shares. Each call writes only to its own pillar, and
    /// reads settings and the owner's height range without changing them.
    /// </summary>
    sealed private class FootPlacementContext
    {
        public List<IIdentifiedItem> Nodes;
        public FSupportLatticeSplitSettings Settings;
        public SupportLatticeSplitter Owner;
        /// <summary>
        /// Turns one pillar's path points into nodes. Points are sorted high to low and near
        /// duplicates within Diameter are dropped. Points close to the base are snapped down to
        /// foot height and become Foot nodes, and all others become Joint nodes. The highest node,
        /// if it is a joint, is thickened by TopJointThicknessMultiplier.
        /// </summary>
        internal void LayoutNode( int index, ParallelLoopState loopState )
        {
            IIdentifiedItem pillar = Nodes[index];
            List<Vector3> points = MathUtil.RemoveNearDuplicates( pillar.PathPoints.OrderByDescending( point => point.Height )
                .ToList(  ), Settings.Diameter );

            float baseDiameter = Owner.InterpolateDiameter( pillar, Owner.GetModel(  ).GetBaseHeight(  ), Settings );
            // With base height 0, bottom width 2 and FootHeight 1, snapHeight is max(1.1, 0.5), so
            // 1.1. A point at 0.9 is moved to 0.5.
            float snapHeight = Owner.GetModel(  ).GetBaseHeight(  ) + Math.Max( 1.1f * baseDiameter * 0.5f, Settings.FootHeight * .5f );

            for( int pointIndex = 0; pointIndex < points.Count; pointIndex++ )
            {
                if( points[pointIndex].Height <= snapHeight )
                {
                    points[pointIndex] = new Vector3( points[pointIndex].X, points[pointIndex].Y,
                        Owner.GetModel(  ).GetBaseHeight(  ) + ( 0.5f * Settings.FootHeight ) );
                }
            }

            int jointCount = 0;
            // Snapped points sit at half FootHeight above the base, which is never above
            // snapHeight, so each of them becomes a foot. With several low points, several feet
            // are made and pillar.Foot holds the last one.
            foreach( Vector3 point in points )
            {
                if( point.Height <= snapHeight )
                {
                    float topDiameter = Owner.InterpolateDiameter( pillar, Settings.FootHeight + Owner.GetModel(  ).GetBaseHeight(  ), Settings );
                    // Without absolute diameters the foot top takes the interpolated width at
                    // FootHeight above the base, and the bottom takes 1.4 times the width at the
                    // base.
                    float bottomDiameter = Owner.InterpolateDiameter( pillar, Owner.GetModel(  ).GetBaseHeight(  ), Settings ) * 1.4f;

                    if( Settings.UseAbsoluteFootDiameters )
                    {
                        topDiameter = Settings.DiameterFootTop;
                        bottomDiameter = Settings.DiameterFootBottom;
                    }
                    BeamNode foot = new BeamNode( Owner.GetModel(  ), SegmentKind.Foot, point, topDiameter, bottomDiameter,
                        AnchorKind.None, topDiameter
                    );
                    // The size is set from the interpolated width even when absolute foot
                    // diameters were applied above.
                    foot.SetSize( Owner.InterpolateDiameter( pillar, Settings.FootHeight + Owner.GetModel(  ).GetBaseHeight(  ), Settings ) );

                    pillar.Joints.Add( foot );
                    pillar.Foot = foot;
                }
                else
                {
                    float thickness = 1;
                    // jointCount also counts feet, so only a joint that is the very first point
                    // gets the thicker top size. OnSettingsChanged later rescales this joint
                    // through its contact links.
                    if( jointCount == 0 )
                    {
                        thickness = Settings.TopJointThicknessMultiplier;
                    }
                    BeamNode joint = new BeamNode( Owner.GetModel(  ), SegmentKind.Joint, point, thickness * Owner.InterpolateDiameter( pillar, point.Height, Settings ), 0f,
                        AnchorKind.None, 1f
                    );
                    pillar.Joints.Add( joint );
                }

                jointCount++;
            }
            // PathPoints is replaced with the deduplicated and snapped points. Being a HashSet, it
            // keeps one copy of snapped points that coincide exactly.
            pillar.PathPoints = new HashSet<Vector3>(  );
            foreach( Vector3 point in points )
            {
                pillar.PathPoints.Add( point );
            }

            /* create tip */
            if( pillar.IsActive && pillar.IsSplit == false && pillar.HasTip )
            {
                foreach( Vector3 tipPoint in pillar.TipPoints )
                {
                    BeamNode tip = new BeamNode( Owner.GetModel(  ), SegmentKind.Tip, tipPoint,
                        Settings.DiameterTop, 0, AnchorKind.None, 1
                    );
                    pillar.Tips.Add( tip );
                }
            }
        }

    }
    /// <summary>
    /// Holds the two ends of the link being moved in RouteSupportLines. The two predicates exclude
    /// one end by id when gathering neighbours of the other.
    /// </summary>
    sealed private class PlacementPair
    {
        public BeamNode FirstBeam;
        public BeamNode SecondBeam;
        internal bool IsOtherGuid( BeamNode node )
        {
            return node.GetId(  ) != FirstBeam.GetId(  );
        }
        internal bool DiffersFromSecond( BeamNode node )
        {
            return node.GetId(  ) != SecondBeam.GetId(  );
        }
    }
}
