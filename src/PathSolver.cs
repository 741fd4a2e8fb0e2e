/*
 * Fills the holes of a mesh: it finds the mesh's boundary loops, groups loops that lie in one
 * common plane, triangulates each group in 2D and maps the fill back into 3D. Each loop is rotated
 * so its fitted plane faces Z. Three dictionaries share one float key and hold each group's
 * rotated points, the rotation of its first loop, and its source edges. After triangulation the
 * fill is oriented against the group's first boundary edge and some corners are snapped to
 * boundary vertices. The source faces are then appended, so the report's Secondary mesh holds the
 * fill plus the original surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PathSolver
{
    /// <summary>
    /// Tolerance used by both tests here. A loop joins a group only when each of its points lies
    /// within Epsilon of the group's plane after the group's rotation. Colliding keys are moved
    /// apart by steps scaled from it.
    /// </summary>
    public static float Epsilon = 0.001f;

    public static ProcessingReport Solve(Mesh mesh)
    {
        ProcessingReport report = new ProcessingReport();
        report.Primary = mesh;
        // Vertex positions indexed by the IndexPair values of the boundary loops and by face
        // indices; every later position lookup reads this array.
        Vector33[] vertices = mesh.GetVertexArray();
        mesh.DetectBoundaryLoops();
        // With no boundary loops there is nothing to fill, so the report is returned carrying only
        // Primary and the error.
        if (mesh.BoundaryLoops.Count == 0)
        {
            report.SetError(LocalizedStrings.LocalizedText237());
            return report;
        }

        // Parallel maps keyed by the same group height. Every key is added to all three at once,
        // so a key taken from one map always resolves in the other two.
        Dictionary<float, List<List<Vector33>>> loopsByHeight = new Dictionary<float, List<List<Vector33>>>();
        Dictionary<float, Matrix42> rotationsByHeight = new Dictionary<float, Matrix42>();
        Dictionary<float, List<List<IndexPair>>> edgesByHeight = new Dictionary<float, List<List<IndexPair>>>();

        foreach (List<IndexPair> loop in mesh.BoundaryLoops)
        {
            List<Vector33> points = new List<Vector33>();
            for (int i = 0; i < loop.Count; i++)
            {
                // Each IndexPair contributes only its First index, so a loop of n edges yields n
                // points, one per edge start.
                points.Add(vertices[loop[i].First]);
            }

            LightRay? plane = CurveMath.FitPlane(points);
            // A loop whose plane fit returns no value is skipped and gets no fill.
            if (plane.HasValue)
            {
                Matrix42 rotation = Matrix42.CreateRotation(plane.Value.Direction(), Vector33.UnitZ, Vector33.Zero);
                List<Vector33> rotated = new List<Vector33>();
                foreach (Vector33 point in points)
                {
                    Vector33 transformed = Vector33.Transform(point, rotation);
                    rotated.Add(transformed);
                }
                float height = rotated.First().Z;

                // A loop joins an existing group when two tests pass. Its first point's height
                // must be within Epsilon of the group's reference Z, and every point, rotated by
                // the group's rotation, must stay within Epsilon of that Z. For example, with
                // reference Z 5.0 and Epsilon 0.001, a new height of 5.0004 passes the first test.
                // If several keys match, the last one enumerated wins.
                bool found = false;
                foreach (float key in loopsByHeight.Keys)
                {
                    if (Math.Abs(loopsByHeight[key][0][0].Z - height) < Epsilon && points.All(p => Math.Abs(Vector33.Transform(p, rotationsByHeight[key]).Z - loopsByHeight[key][0][0].Z) < Epsilon))
                    {
                        found = true;
                        height = key;
                    }
                }

                if (found)
                {
                    // A joining loop is rotated again with the group's rotation, so all its points
                    // share one frame with the group's first loop.
                    rotated = points.Select(p => Vector33.Transform(p, rotationsByHeight[height])).ToList();
                }

                // The key step grows with the height: at height 2 with Epsilon 0.001 the step is
                // 0.003, giving 2.003. A fixed 0.001 step would be smaller than float spacing at
                // large heights and would leave the key unchanged.
                if (!found)
                {
                    // A loop in another plane at the same height gets a key of its own; a group's
                    // height is that of its first loop.
                    while (loopsByHeight.ContainsKey(height)) height += Epsilon * (1f + Math.Abs(height));
                    loopsByHeight.Add(height, new List<List<Vector33>>());
                    // The first loop's rotation serves the whole group; later loops join only when
                    // they lie in its plane.
                    rotationsByHeight.Add(height, rotation);
                    edgesByHeight.Add(height, new List<List<IndexPair>>());
                }
                // Rotated points and source edges are appended at the same position in their
                // lists, so loops[i] and edgeLoops[i] describe the same boundary loop.
                loopsByHeight[height].Add(rotated);
                edgesByHeight[height].Add(loop);
            }
        }

        foreach (KeyValuePair<float, List<List<Vector33>>> entry in loopsByHeight)
        {
            List<List<Vector33>> loops = entry.Value;
            float height = entry.Key;
            Matrix42 rotation = rotationsByHeight[height];
            List<List<IndexPair>> edgeLoops = edgesByHeight[height];

            List<List<Vector2D>> polygons = new List<List<Vector2D>>();
            foreach (List<Vector33> loop in loops)
            {
                List<Vector2D> polygon = new List<Vector2D>();
                foreach (Vector33 point in loop)
                {
                    // The 2D polygon comes from ToVector2 on the rotated point; the group's common
                    // Z is passed to the triangulator separately.
                    polygon.Add(point.ToVector2());
                }

                polygons.Add(polygon);
            }

            GeometryHelpers2.NormalizePolygonOrientations(polygons);
            List<Triangle6> triangles = null;
            try
            {
                // Triangles are built at the group's reference Z, taken from the first point of
                // its first loop, so they sit in the rotated plane before the inverse rotation
                // below.
                triangles = MeshBuilder2.BuildTriangles(polygons, loops[0][0].Z, true, 50000f);
            }
            catch (Exception)
            {
                // A triangulation failure drops only this group; the other groups are still
                // filled.
                continue;
            }

            if (triangles != null && triangles.Count != 0)
            {
                foreach (Triangle6 triangle in triangles)
                {
                    // The inverse of the group rotation carries each fill corner back to mesh
                    // space.
                    triangle.VertexA = Vector33.Transform(triangle.VertexA, rotation.Inverted());
                    triangle.VertexB = Vector33.Transform(triangle.VertexB, rotation.Inverted());
                    triangle.VertexC = Vector33.Transform(triangle.VertexC, rotation.Inverted());
                }

                // Every group is checked against the first edge of its own first boundary loop.
                // Faces that share an edge in a consistently oriented mesh run it in opposite
                // directions. So a fill triangle running start to end in its own A→B→C order makes
                // the whole group flip.
                Vector33 edgeStart = vertices[edgeLoops.First().First().First];
                Vector33 edgeEnd = vertices[edgeLoops.First().First().Second];
                bool reversed = false;
                foreach (Triangle6 triangle in triangles)
                {
                    if (ListUtil.AreEqual(triangle.VertexA, edgeStart) || ListUtil.AreEqual(triangle.VertexB, edgeStart) || ListUtil.AreEqual(triangle.VertexC, edgeStart))
                    {
                        if (ListUtil.AreEqual(triangle.VertexA, edgeEnd) || ListUtil.AreEqual(triangle.VertexB, edgeEnd) || ListUtil.AreEqual(triangle.VertexC, edgeEnd))
                        {
                            // Take edge 7→8. A triangle with A=v7, B=v8, or B=v7, C=v8, or C=v7,
                            // A=v8 runs the edge in its own order and sets reversed. A triangle
                            // with A=v8, B=v7 runs against the edge and leaves reversed unset.
                            // Once set, reversed stays set.
                            if (ListUtil.AreEqual(triangle.VertexA, edgeStart))
                            {
                                if (ListUtil.AreEqual(triangle.VertexB, edgeEnd))
                                {
                                    reversed = true;
                                }
                            }
                            else if (ListUtil.AreEqual(triangle.VertexB, edgeStart))
                            {
                                if (ListUtil.AreEqual(triangle.VertexC, edgeEnd))
                                {
                                    reversed = true;
                                }
                            }
                            else if (ListUtil.AreEqual(triangle.VertexC, edgeStart) && ListUtil.AreEqual(triangle.VertexA, edgeEnd))
                            {
                                reversed = true;
                            }
                        }
                    }
                }

                if (reversed)
                {
                    foreach (Triangle6 triangle in triangles)
                    {
                        // Flip is applied to every triangle of the group, not only to the one that
                        // matched the edge.
                        triangle.Flip();
                    }
                }

                foreach (Triangle6 triangle in triangles)
                {
                    // Only triangles carrying one of these flags have corners snapped. Only the
                    // corner tied to each flag is written back: IsLocked to VertexA, IsFlipped to
                    // VertexB, IsSwapped to VertexC.
                    if (triangle.IsLocked || triangle.IsFlipped || triangle.IsSwapped)
                    {
                        Vector33[] corners = triangle.GetVertices();
                        for (int corner = 0; corner < 3; corner++)
                        {
                            // The search walks both endpoints of every edge in this group, and the
                            // strict comparison keeps the first vertex found when distances tie.
                            float nearest = float.MaxValue;
                            int nearestIndex = 0;
                            foreach (List<IndexPair> edges in edgeLoops)
                            {
                                foreach (IndexPair edge in edges)
                                {
                                    Vector33 offset = corners[corner] - vertices[edge.First];
                                    float distance = offset.Length();
                                    if (distance < nearest)
                                    {
                                        nearest = distance;
                                        nearestIndex = edge.First;
                                    }

                                    offset = corners[corner] - vertices[edge.Second];
                                    distance = offset.Length();
                                    if (distance < nearest)
                                    {
                                        nearest = distance;
                                        nearestIndex = edge.Second;
                                    }
                                }
                            }

                            // The corner takes an exact source vertex position instead of one
                            // carried through the rotation and its inverse.
                            corners[corner] = vertices[nearestIndex];
                        }

                        if (triangle.IsLocked)
                        {
                            triangle.VertexA = corners[0];
                        }

                        if (triangle.IsFlipped)
                        {
                            triangle.VertexB = corners[1];
                        }

                        if (triangle.IsSwapped)
                        {
                            triangle.VertexC = corners[2];
                        }
                    }
                }

                report.Items.AddRange(triangles);
            }
        }

        // An empty result means every group was skipped or gave no triangles. In that case the
        // original faces are not copied either.
        if (report.Items.Count == 0)
        {
            report.SetError(LocalizedStrings.LocalizedText2032498764() + EncodedStringTable.LookupString(-2032455199));
            return report;
        }

        // Source faces follow the fill, so Items holds the fill triangles first and the source
        // triangles after them. Each face's three corners are read from the vertex array through
        // its indices.
        for (int index = 0; index < mesh.GetTriangleCount(); index++)
        {
            Triangle6 triangle = mesh.CreateTriangle(index, Guid.Empty);
            triangle.VertexA = vertices[mesh.GetFaces()[index].Indices[0]];
            triangle.VertexB = vertices[mesh.GetFaces()[index].Indices[1]];
            triangle.VertexC = vertices[mesh.GetFaces()[index].Indices[2]];
            report.Items.Add(triangle);
        }

        // The repaired mesh is built from the collected triangles in the source mesh's colour.
        report.Secondary = new FaceMesh(report.Primary.GetColor(), report.Items.Select(t => new Triangle(t.VertexA, t.VertexB, t.VertexC)).ToList());
        return report;
    }
}
