/*
 * Reads the mesh's world-space vertices, classifies each triangle against the plane with
 * CurveMath.ClassifySides and sorts whole faces or their cut pieces by the sign of a dot product
 * with the normal: positive into result.redItems, zero or negative into result.greenItems. Cuts
 * through one on-plane vertex give two pieces and one EdgePair; cuts across two edges give three
 * pieces and an EdgePair holding both crossing points and the neighbor ids across those edges. The
 * two lists then become meshes, pushed apart along the normal and appended to result.sources.
 */
using FCore.objects;

/// <summary>
///     Splits a mesh along a plane. Triangles lying on one side of the plane are sorted into the upper or lower list,
///     triangles crossing the plane are divided, the crossing edges are recorded and one mesh is built for each side.
/// </summary>
internal sealed class TriangleSlicer
{
    /// <summary>
    ///     Divides the triangles of the given mesh at the cut plane and collects the pieces above and below the plane,
    ///     the edges crossing the plane and the two resulting meshes.
    /// </summary>
    /// <param name="stlObjectShape">The model that is cut.</param>
    /// <param name="planePoint">A point on the cut plane.</param>
    /// <param name="planeNormal">The normal of the cut plane.</param>
    /// <param name="currentTransformations3D">The mesh that is split.</param>
    /// <returns>see description.</returns>
    public static PageOverlay SliceTriangles(ObjectGroup stlObjectShape, Vector33 planePoint,
        Vector33 planeNormal, Mesh currentTransformations3D,
        bool fromBelow)
    {
        // The result keeps the input mesh as owner, the normal as startTime and the point as
        // endTime; owner is read back at the end for the output color.
        var result = new PageOverlay
        {
            owner = currentTransformations3D, startTime = planeNormal,
            endTime = planePoint
        };

        Mesh transformed = currentTransformations3D;

        Vector33[] points = transformed.GetWorldVertices();

        LightRay cutRay = new LightRay(planeNormal, planePoint);

        for (var i = 0; i < transformed.CountTriangles(); i++)
        {
            // The face's vertices are overwritten with the positions from points, looked up
            // through the Vertices indices of face i.
            var face = new Triangle6(points[transformed.GetTriangles()[i].Vertices[0]], points[transformed.GetTriangles()[i].Vertices[1]], points[transformed.GetTriangles()[i].Vertices[2]]);
            face.VertexA = points[transformed.GetTriangles()[i].Vertices[0]];
            face.VertexB = points[transformed.GetTriangles()[i].Vertices[1]];
            face.VertexC = points[transformed.GetTriangles()[i].Vertices[2]];

            // Triangle record i; its Vertices and NeighborIds are read again in the two-edge
            // split.
            var firstVertex = transformed.GetTriangles()[i];

            var trianglePlaneRelative = CurveMath.ClassifySides(face, cutRay);

            // Faces not flagged IsInverted stay whole and are sided by vertex A alone: with normal
            // (0,0,1) and the point at the origin, A at z = 0.2 sends the face to redItems, while
            // A at z = 0 or below sends it to greenItems.
            if (!trianglePlaneRelative.IsInverted)
            {
                if (Vector33.Dot(face.VertexA - planePoint, planeNormal) > 0f)
                {
                    result.redItems.Add(face);
                }
                else
                {
                    result.greenItems.Add(face);
                }
            }
            else
            {
                var coveredByTriangle = new List<Triangle6>(3);
                // When IsZero() is true nothing is added, so the face reaches neither list.
                if (!trianglePlaneRelative.IsZero())
                {
                    if (trianglePlaneRelative.IsMonotone())
                    {
                        // Monotone faces also stay whole but are sided by their centroid instead
                        // of vertex A.
                        if (Vector33.Dot(face.GetCentroid() - planePoint, planeNormal) > 0f)
                        {
                            result.redItems.Add(face);
                        }
                        else
                        {
                            result.greenItems.Add(face);
                        }
                    }
                    else if (trianglePlaneRelative.IsAlternating())
                    {
                        // The zero among Alpha, Beta and Gamma picks the vertex paired with the
                        // cut point: Alpha pairs A with edge B-C, Beta pairs B with edge A-C,
                        // Gamma pairs C with edge A-B. If none is exactly 0, or SegmentHitTime
                        // returns -1, the face is dropped.
                        if (trianglePlaneRelative.Alpha == 0f)
                        {
                            var s = cutRay.SegmentHitTime(face.VertexB, face.VertexC);
                            if (s != -1f)
                            {
                                // s is the fraction from B toward C: with B = (0,0,0), C = (4,0,0)
                                // and s = 0.25 the cut point is (1,0,0).
                                var intersection = face.VertexB + ((face.VertexC - face.VertexB) * s);
                                var vertex = new EdgePair(ListUtil.ToPoint3D(intersection), ListUtil.ToPoint3D(face.VertexA));
                                // Index0 is this triangle, Neighbor0 the cut edge, numbered so
                                // edge j runs from vertex j to j+1 (1 is B to C, 2 is C to A, 0 is
                                // A to B), Index1 the triangle across it, and Neighbor1 = -1 marks
                                // that a single edge is cut.
                                vertex.Index0 = i;

                                vertex.Neighbor0 = 1;
                                vertex.Index1 = transformed.GetTriangles()[i].NeighborIds[vertex.Neighbor0];

                                vertex.Neighbor1 = -1;
                                result.points.Add(vertex);

                                // Both pieces keep vertex A and the cut point, so they meet along
                                // the recorded segment.
                                coveredByTriangle.Add(new Triangle6(face.VertexA, face.VertexB, intersection));
                                coveredByTriangle.Add(new Triangle6(face.VertexA, intersection, face.VertexC));
                            }
                        } else if (trianglePlaneRelative.Beta == 0f)
                        {
                            var s = cutRay.SegmentHitTime(face.VertexA, face.VertexC);
                            if (s != -1f)
                            {
                                var intersection = face.VertexA + ((face.VertexC - face.VertexA) * s);
                                var vertex = new EdgePair(ListUtil.ToPoint3D(intersection), ListUtil.ToPoint3D(face.VertexB));
                                vertex.Index0 = i;
                                vertex.Neighbor0 = 2;
                                vertex.Index1 = transformed.GetTriangles()[i].NeighborIds[vertex.Neighbor0];

                                vertex.Neighbor1 = -1;
                                result.points.Add(vertex);

                                coveredByTriangle.Add(new Triangle6(face.VertexA, face.VertexB, intersection));
                                coveredByTriangle.Add(new Triangle6(face.VertexB, face.VertexC, intersection));
                            }
                        }
                        else if (trianglePlaneRelative.Gamma == 0f)
                        {
                            var s = cutRay.SegmentHitTime(face.VertexA, face.VertexB);
                            if (s != -1f)
                            {
                                var intersection = face.VertexA + ((face.VertexB - face.VertexA) * s);
                                var vertex = new EdgePair(ListUtil.ToPoint3D(intersection), ListUtil.ToPoint3D(face.VertexC));
                                vertex.Index0 = i;
                                vertex.Neighbor0 = 0;
                                vertex.Index1 = transformed.GetTriangles()[i].NeighborIds[vertex.Neighbor0];

                                vertex.Neighbor1 = -1;
                                result.points.Add(vertex);

                                coveredByTriangle.Add(new Triangle6(face.VertexA, intersection, face.VertexC));
                                coveredByTriangle.Add(new Triangle6(face.VertexB, face.VertexC, intersection));
                            }
                        }
                    }
                    else
                    {
                        var intersection1To2 = new EdgePair(Point3D2.Zero, Point3D2.Zero);
                        // Counts the faces that take the two-edge path.
                        result.columnCount++;
                        for (var j = 0; j < 3; j++)
                        {
                            // cur wraps to 0 after 2, so edges A-B, B-C and C-A are tested in that
                            // order.
                            int cur = j + 1;
                            if (cur > 2)
                            {
                                cur = 0;
                            }

                            var curPos = points[firstVertex.Vertices[j]];
                            var nextPos = points[firstVertex.Vertices[cur]];

                            var s = cutRay.SegmentHitTime(curPos, nextPos);
                            if (s != -1f)
                            {
                                var intersection = curPos + ((nextPos - curPos) * s);

                                // The first hit fills Start, Index1 and Neighbor0 while Index1
                                // still reads -1; the next hit fills End, Index2 and Neighbor1,
                                // and only then is the pair added to result.points.
                                if (intersection1To2.Index1 == -1)
                                {
                                    intersection1To2.Index0 = i;
                                    intersection1To2.Index1 = transformed.GetTriangles()[i].NeighborIds[j];
                                    intersection1To2.Start = new Point3D2(intersection.X,
                                        intersection.Y, intersection.Z);
                                    intersection1To2.Neighbor0 = j;
                                }
                                else
                                {
                                    intersection1To2.Index2 = transformed.GetTriangles()[i].NeighborIds[j];
                                    intersection1To2.End = new Point3D2(intersection.X,
                                        intersection.Y, intersection.Z);
                                    intersection1To2.Neighbor1 = j;
                                    result.points.Add(intersection1To2);
                                }
                            }
                        }

                        // The sum of the two cut edge numbers names the vertex left on its own:
                        // 0+1 isolates B, 1+2 isolates C and 0+2 isolates A. Each branch builds a
                        // tip triangle at that vertex and splits the remaining quad into two
                        // triangles.
                        if (intersection1To2.Neighbor0 + intersection1To2.Neighbor1 == 1)
                        {
                            // Swap runs when the edges were recorded the other way round, so Start
                            // and End below are read as the A-B and B-C points.
                            if (intersection1To2.Neighbor0 == 1)
                            {
                                intersection1To2.Swap();
                            }

                            coveredByTriangle.Add(new Triangle6(ListUtil.ToFloatVector(intersection1To2.Start), face.VertexB,
                                ListUtil.ToFloatVector(intersection1To2.End)));
                            coveredByTriangle.Add(new Triangle6(face.VertexA, ListUtil.ToFloatVector(intersection1To2.Start),
                                ListUtil.ToFloatVector(intersection1To2.End)));
                            coveredByTriangle.Add(new Triangle6(face.VertexA, ListUtil.ToFloatVector(intersection1To2.End), face.VertexC));
                        } else if (intersection1To2.Neighbor0 + intersection1To2.Neighbor1 == 3)
                        {
                            if (intersection1To2.Neighbor0 == 2)
                            {
                                intersection1To2.Swap();
                            }

                            coveredByTriangle.Add(new Triangle6(ListUtil.ToFloatVector(intersection1To2.Start), face.VertexC,
                                ListUtil.ToFloatVector(intersection1To2.End)));
                            coveredByTriangle.Add(new Triangle6(face.VertexA, ListUtil.ToFloatVector(intersection1To2.Start),
                                ListUtil.ToFloatVector(intersection1To2.End)));
                            coveredByTriangle.Add(new Triangle6(face.VertexA, face.VertexB, ListUtil.ToFloatVector(intersection1To2.Start)));
                        }
                        else
                        {
                            if (intersection1To2.Neighbor0 == 2)
                            {
                                intersection1To2.Swap();
                            }

                            // Example, plane z = 0 with normal (0,0,1): A = (0,0,1), B = (2,0,-1),
                            // C = (0,2,-1) cut at s = 0.5 gives Start (1,0,0) and End (0,1,0); the
                            // tip (A, Start, End) has centroid z = 1/3 and goes to redItems, the
                            // other two go to greenItems.
                            coveredByTriangle.Add(new Triangle6(face.VertexA, ListUtil.ToFloatVector(intersection1To2.Start),
                                ListUtil.ToFloatVector(intersection1To2.End)));
                            coveredByTriangle.Add(new Triangle6(ListUtil.ToFloatVector(intersection1To2.Start), face.VertexB, face.VertexC));
                            coveredByTriangle.Add(new Triangle6(ListUtil.ToFloatVector(intersection1To2.End), ListUtil.ToFloatVector(intersection1To2.Start),
                                face.VertexC));
                        }
                    }
                }

                foreach (var tri in coveredByTriangle)
                {
                    // A piece whose centroid lies exactly on the plane counts as lower and goes to
                    // greenItems.
                    if (Vector33.Dot(tri.GetCentroid() - planePoint, planeNormal) > 0f)
                    {
                        result.redItems.Add(tri);
                    }
                    else
                    {
                        result.greenItems.Add(tri);
                    }
                }
            }
        }


        // Both meshes take the owner's color; redItems build the first and greenItems the second.
        Mesh colliderTops = new(result.owner.GetColor(), result.redItems);
        Mesh colliderBottoms = new(result.owner.GetColor(), result.greenItems);
        // The halves are moved GridSizeMm apart in total along the normal: GridSizeMm = 2 with
        // normal (0,0,1) lifts the tops by 1 and lowers the bottoms by 1. The shift scales with
        // the normal's length, so only a unit normal gives exactly that gap.
        colliderTops.ApplyMatrix(Matrix42.CreateTranslation(planeNormal * SceneState.GetSettings().GridSizeMm / 2f));
        colliderBottoms.ApplyMatrix(Matrix42.CreateTranslation(planeNormal * SceneState.GetSettings().GridSizeMm / -2f));
        // The upper mesh is added before the lower one.
        result.sources.Add(colliderTops);
        result.sources.Add(colliderBottoms);

        return result;
    }
}
