/*
 * Holds chains of half-edges with an ObjectGroup, serializes the chains, and turns them into flat
 * vertex pairs or evenly spaced Node objects. GenerateSegments walks each chain edge by edge and
 * places a node every spacing units of length. The leftover distance carries across edges and,
 * through a per-vertex carry array, into later chains that start where an earlier one ended.
 * EmitStartNode decides whether a chain opens with its own node or resumes a carried distance.
 * RefineNode can move an interior node off a sharp crease onto one adjacent face, directly or by
 * walking across neighbouring triangles.
 */
using FCore.objects;

/// <summary>
/// Chains holds the edge lists; Store is passed to every Node this instance creates.
/// </summary>
[FileType(FCore.io.FTypes.FEdgeTree)]
internal sealed class EdgeChainSet(ObjectGroup store, List<List<HalfEdge>> chains) : ISerializableSettings
{
    public List<List<HalfEdge>> Chains = chains;
    public ObjectGroup Store = store;

    public EdgeChainSet(ObjectGroup store) : this(store, new List<List<HalfEdge>>())
    {
        Store = store;
    }

    public short PropertyCount => 1;

    /// <summary>
    /// Writes one property, the chain lists, after the depth header; Deserialize reads them in the
    /// same order and replaces Chains, leaving Store unchanged.
    /// </summary>
    public void Serialize(SettingsWriter writer)
    {
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Write(Chains);
    }

    public void Deserialize(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);
        Chains = reader.ReadLayerLists();
    }

    /// <summary>
    /// Each chain becomes a new list, so adding, removing or rebinding entries in the copy, as
    /// GenerateSegments does, leaves this instance's lists untouched.
    /// </summary>
    public EdgeChainSet WithStore(ObjectGroup store)
    {
        EdgeChainSet copy = new EdgeChainSet(store);
        foreach (List<HalfEdge> chain in Chains)
        {
            copy.Chains.Add(chain.ToList());
        }

        return copy;
    }

    /// <summary>
    /// Gives each edge two consecutive entries, its StartIndex vertex then its EndIndex vertex, in
    /// chain order; chains of 2 and 3 edges give 10 entries, and null or empty Chains give an empty
    /// array.
    /// </summary>
    public Vector33[] BuildEdgeVertexPairs(Vector33[] vertices)
    {
        if (Chains == null || Chains.Count == 0)
        {
            return new Vector33[0];
        }

        int pointsPerEdge = 2;
        Vector33[] pairs =
            new Vector33[pointsPerEdge * Chains.Sum((List<HalfEdge> chain) => chain.Count)];
        int index;
        index = 0;
        foreach (List<HalfEdge> chain in Chains)
        {
            foreach (HalfEdge edge in chain)
            {
                pairs[index] = vertices[edge.StartIndex];
                pairs[index + 1] = vertices[edge.EndIndex];
                index += 2;
            }
        }

        return pairs;
    }

    /// <summary>
    /// Appends nodes for every non-empty chain; kind is vss for the default PathMode and vsq
    /// otherwise. carry and startFlags may be null and are indexed by vertex.
    /// </summary>
    public void GenerateSegments(MeshModel mesh, PathMode mode, List<Node> nodes, float spacing, float minHeight, Guid groupId, bool refine, float offset, float minShift,
        Vector33[] vertices, Vector33[] transformed, float[] carry,
        bool[] startFlags)
    {
        List<HalfEdge> chain = default;
        int counter = 0;
        int firstCount = nodes.Count;
        EdgeKind kind = EdgeKind.vsq;
        if (mode == default(PathMode))
        {
            kind = EdgeKind.vss;
        }

        foreach (List<HalfEdge> current in Chains)
        {
            chain = current;
            if (chain.Count == 0)
            {
                continue;
            }

            int index;
            for (index = 0; index < chain.Count; index++)
            {
                // Every edge is rebound and written back into its chain before any length or
                // direction is read.
                chain[index] = chain[index].Bind(mesh, vertices, transformed);
            }

            float travelled = EmitStartNode(mesh, nodes, chain[0], groupId, kind, minHeight, carry, startFlags);
            // Runs whenever nodes has grown past its size at entry, so once any node exists this
            // fires for every later chain.
            if (nodes.Count > firstCount)
            {
                counter += 1;
            }

            for (int edgeIndex = 0; edgeIndex < chain.Count; edgeIndex++)
            {
                HalfEdge edge;
                float length;
                Vector33 position, transformedPosition;
                edge = chain[edgeIndex];
                length = edge.GetLength();
                Vector33 direction = edge.GetDirection();
                // Places a node every spacing units while the next position stays strictly before
                // the edge end. Positions with Z below minHeight are skipped, but the distance
                // still advances, so the spacing stays regular.
                while (travelled + spacing < length)
                {
                    travelled += spacing;
                    position = edge.StartPoint + travelled * direction;
                    transformedPosition = mesh.TransformNormalRef(ref position);
                    if (position.Z < minHeight)
                    {
                        continue;
                    }

                    Node node = new Node(Store, transformedPosition, edge.Direction, kind, groupId, nodes.Count,
                        new List<int>() { edge.LeftNeighbor, edge.RightNeighbor });
                    // A NullReferenceException during refinement falls back to an unrefined node
                    // at the same position.
                    try
                    {
                        if (refine == true)
                        {
                            node = RefineNode(mesh, offset, minShift, edge, position, node);
                        }
                    }
                    catch (NullReferenceException)
                    {
                        node = new Node(Store, transformedPosition, edge.Direction, kind, groupId, nodes.Count,
                            new List<int>() { edge.LeftNeighbor, edge.RightNeighbor });
                    }

                    node.Tag = counter;
                    counter += 1;

                    nodes.Add(node);
                }

                // Leaves travelled negative, meaning distance already covered past the last node.
                // With length 5, spacing 2 and travelled 0, nodes fall at 2 and 4, travelled
                // becomes -1, and the next edge's first node lands 1 unit in, keeping the 2-unit
                // gap across the joint.
                travelled -= length;
            }

            // Stored at the chain's last end vertex, so a later chain starting there resumes the
            // spacing instead of adding a start node.
            if (carry != null)
            {
                carry[chain[chain.Count - 1].EndIndex] = travelled;
            }
        }
    }

    /// <summary>
    /// A carry entry above NegativeInfinity at the start vertex, including 0, is returned and no
    /// node is added. Otherwise a node is placed at the mesh vertex if StartPoint.Z exceeds
    /// minHeight, with kind vso if startFlags marks the vertex. The entry is then set to 0, and 0
    /// is returned.
    /// </summary>
    private float EmitStartNode(MeshModel mesh, List<Node> nodes, HalfEdge edge, Guid groupId, EdgeKind kind, float minHeight, float[] carry, bool[] startFlags)
    {
        float travelled = 0;
        if (carry != null)
        {
            if (carry[edge.StartIndex] > float.NegativeInfinity)
            {
                return carry[edge.StartIndex];
            }
        }

        Vector33 start = mesh.GetVertices()[edge.StartIndex];
        if (startFlags != null)
        {
            if (startFlags[edge.StartIndex] == true)
            {
                kind = EdgeKind.vso;
            }
        }

        if (edge.StartPoint.Z > minHeight)
        {
            Node node = new Node(Store, start, edge.Direction, kind, groupId, nodes.Count, new List<int>() { edge.LeftNeighbor, edge.RightNeighbor });
            node.Tag = 0;
            nodes.Add(node);
        }

        if (carry != null)
        {
            carry[edge.StartIndex] = 0;
        }

        return travelled;
    }

    /// <summary>
    /// Acts only when AngleBetween of the two face normals exceeds 80 and one of the three Z
    /// tests passes. Otherwise the node comes back unchanged. It moves the node offset units
    /// sideways into the face whose normal has the smaller Z. A replacement node
    /// keeps its type, Id and Number but lists only the face it lands on.
    /// </summary>
    private Node RefineNode(MeshModel mesh, float offset, float minShift, HalfEdge edge, Vector33 position, Node node)
    {
        // A null mesh, node or Store returns the node as it came.
        if (mesh == null || node == null)
            return node;
        if (Store == null)
            return node;

        Vector33 leftNormal = mesh.GetFaceNormal(edge.LeftNeighbor);
        Vector33 rightNormal = mesh.GetFaceNormal(edge.RightNeighbor);
        Vector33 delta = edge.EndPoint - edge.StartPoint;
        Vector33 edgeDirection = delta.Normalized();
        if (MathUtil.AngleBetween(leftNormal, rightNormal) > 80.0f)
        {
            if (Math.Abs(edgeDirection.Z) > 0.1f || leftNormal.Z > 0.1f || rightNormal.Z > 0.1f)
            {
                Vector33 normal = leftNormal;
                int face = edge.LeftNeighbor;
                if (rightNormal.Z < leftNormal.Z)
                {
                    normal = rightNormal;
                    face = edge.RightNeighbor;
                }

                // side is perpendicular to the edge and to the chosen face's normal, flipped if
                // needed to point toward the face's vertex opposite the edge, so the shift goes
                // into that face.
                Vector33 side = Vector33.Cross(edgeDirection, normal);
                int opposite = mesh.GetTriangles()[face].GetOppositeVertex(edge.StartIndex, edge.EndIndex);
                delta = mesh.GetTransformedVertex(opposite) - position;
                if (Vector33.Dot(delta.Normalized(), side) < 0.0f)
                {
                    side = -1.0f * side;
                }

                Vector33 shifted = position + side * offset;
                // delta is how far the shifted point lies from its closest point on the chosen
                // triangle.
                delta = CurveMath.ClosestPointOnTriangle(mesh.GetTriangleVertices(face), normal, shifted) - shifted;
                // Within offset / 10 of the face (0.2 for offset 2), the shifted point counts as
                // lying on it. It is used only if the shift, measured by Xy().Length(), exceeds
                // half of minShift.
                if (delta.Length() < offset / 10.0f)
                {
                    delta = shifted - position;
                    if (delta.Xy().Length() > minShift / 2.0f)
                    {
                        node = new Node(Store, mesh.TransformNormalRef(ref shifted), mesh.GetTriangles()[face].FaceNormal, node.NodeType, node.Id, node.Number,
                            new List<int>() { face });
                    }
                }
                else
                {
                    // Otherwise the node walks across neighbouring triangles along side's XY
                    // direction, starting from the face edge shared with the chain edge, for at
                    // most 20 crossings.
                    int steps = 0;
                    Vector33 cornerA = mesh.GetTransformedVertex(mesh.GetTriangles()[face].Vertices.I);
                    Vector33 cornerB = mesh.GetTransformedVertex(mesh.GetTriangles()[face].Vertices.J);
                    Vector33 cornerC = mesh.GetTransformedVertex(mesh.GetTriangles()[face].Vertices.K);
                    Vector33 from = position;
                    SearchState state = default;
                    float walked = 0.0f;
                    float walkedFlat = 0.0f;
                    int entryEdge = mesh.GetTriangles()[face].FindEdgeIndex(edge.StartIndex, edge.EndIndex);
                    int currentFace = face;
                    for (; steps < 20;)
                    {
                        Tile crossing = mesh.GetTriangles()[currentFace].ComputeEdgeCrossing(from, entryEdge, side.Xy(), cornerA, cornerB, cornerC, mesh.GetVertexFaces());
                        state = new SearchState { StartPoint = crossing.Min, EndPoint = crossing.Max, NextFaces = crossing.Indices, CanStep = crossing.IsVisible };
                        if (!state.CanStep)
                        {
                            break;
                        }

                        // walked sums the 3D lengths of the crossed segments and walkedFlat their
                        // XY lengths.
                        walked += (state.StartPoint - state.EndPoint).Length();
                        walkedFlat += (state.StartPoint - state.EndPoint).Xy().Length();
                        steps += 1;
                        if (walked >= offset)
                        {
                            // The last segment overshoots by walked - offset, so the target is
                            // pulled that far from EndPoint toward StartPoint; with offset 2 and
                            // walked 2.3, it moves back 0.3.
                            float overshoot = (walked - offset);
                            Vector33 target = state.EndPoint;
                            if (overshoot > 0.001f)
                            {
                                Vector33 stepDirection = (state.StartPoint - state.EndPoint).Normalized();
                                target += overshoot * stepDirection;
                            }

                            // The node is replaced only if the XY distance covered reaches half of
                            // offset, for example 1 for offset 2.
                            if (walkedFlat >= 0.5 * offset)
                            {
                                node = new Node(Store, mesh.TransformNormalRef(ref target), mesh.GetTriangles()[currentFace].FaceNormal, node.NodeType, node.Id, node.Number,
                                    new List<int>() { currentFace });
                            }

                            break;
                        }

                        // The walk ends with the node unchanged when the crossing does not lead
                        // into exactly one face with a non-negative index.
                        if (state.NextFaces.Length != 1 || state.NextFaces[0] < 0)
                        {
                            break;
                        }

                        from = state.EndPoint;
                        int previousFace = currentFace;
                        currentFace = state.NextFaces[0];
                        // The next face is entered through its slot bordering the face just left,
                        // and its corners are reloaded below for the next crossing.
                        entryEdge = mesh.GetTriangles()[currentFace].FindNeighborSlot(previousFace);
                        Vector33 currentNormal = mesh.GetFaceNormal(currentFace);
                        Vector33 previousNormal = mesh.GetFaceNormal(previousFace);
                        // The walk stops at a face whose normal differs from the previous one by
                        // an AngleBetween above 30.
                        if (MathUtil.AngleBetween(currentNormal, previousNormal) > 30.0f)
                        {
                            break;
                        }

                        cornerA = mesh.GetTransformedVertex(mesh.GetTriangles()[currentFace].Vertices.I);
                        cornerB = mesh.GetTransformedVertex(mesh.GetTriangles()[currentFace].Vertices.J);
                        cornerC = mesh.GetTransformedVertex(mesh.GetTriangles()[currentFace].Vertices.K);
                    }
                }
            }
        }

        return node;
    }
}
