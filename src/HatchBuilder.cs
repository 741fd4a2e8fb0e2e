internal sealed partial class HatchBuilder
{
    /// <summary>
    /// Merges all rings into one triangulation at a single height. psList joins the rings in the
    /// same order that IntPolys is built, so each triangle's PointIndex addresses psList directly.
    /// </summary>
    public static List<Triangle> BuildSegmentsFromGroups(List<List<Vector2>> firstAndLastSlices, float slabThickness, bool flip)
    {
        List<Vector2> psList = new List<Vector2>();
        foreach (var item in firstAndLastSlices)
        {
            psList.AddRange(item);
        }
        float conversionScale = 5000;
        var IntPolys = new List<LongVector[]>();
        int lastlastcount = 0;
        //Generate the integer polygons for triangulation, offsetting the indices by the points already added
        foreach (var item in firstAndLastSlices)
        {
            // With rings of 4 and 6 points, the second ring is converted with offset 4, so its
            // points carry indices 4 to 9, which match their places in psList.
            IntPolys.Add(PolygonGeometry.ToIntegerPoints(item.ToArray(), (int)conversionScale, true, lastlastcount));
            lastlastcount += item.Count;
        }
        var Eles = Delaunay.Triangulate(IntPolys, null);
        var Hoes = new List<Triangle>();
        foreach (var ele in Eles)
        {
            var hoe = new Triangle();
            // Every vertex gets z = slabThickness, and its 2D point is looked up by index in the
            // flattened list.
            hoe.SetVertexA2(new Vector3(psList[ele.PointA.PointIndex], slabThickness));
            hoe.SetVertexB2(new Vector3(psList[ele.PointB.PointIndex], slabThickness));
            hoe.SetVertexC2(new Vector3(psList[ele.PointC.PointIndex], slabThickness));
            // ChildA is paired with vertices A and B, ChildB with B and C, and ChildC with C and
            // A. A null child sets both flags of its pair, and flags are never cleared here.
            if (ele.ChildA == null)
            {
                hoe.SnappedA = true;
                hoe.SnappedB = true;
            }
            if (ele.ChildB == null)
            {
                hoe.SnappedB = true;
                hoe.SnappedC = true;
            }
            if (ele.ChildC == null)
            {
                hoe.SnappedC = true;
                hoe.SnappedA = true;
            }
            // Swapping B and C reverses the winding. SnappedB and SnappedC are swapped with them so each
            // flag stays with its vertex.
            if(flip)
            {
                var tempXYZ = hoe.GetVertexB2();
                hoe.SetVertexB2(hoe.GetVertexC());
                hoe.SetVertexC2(tempXYZ);
                var tempBool = hoe.SnappedB;
                hoe.SnappedB = hoe.SnappedC;
                hoe.SnappedC = tempBool;
            }
            Hoes.Add(hoe);
        }
        return Hoes;
    }
    /// <summary>
    /// Triangulates between two rings at two heights: points of the first ring sit at slabThickness
    /// and points of the second at secondthickness. Both lists are reversed in place when needed,
    /// so the caller sees the reordered points.
    /// </summary>
    public static List<Triangle> BuildJoinedSegments(List<Vector2> firstslices, List<Vector2> seconslices, float slabThickness, float secondthickness, bool flip)
    {
        Triangle hoe = null;
        // Before conversion, the first ring is forced to counterclockwise and the second ring to
        // clockwise.
        if (!GeometryUtil.IsCounterClockwise(firstslices))
        {
            firstslices.Reverse();
        }
        if (GeometryUtil.IsCounterClockwise(seconslices))
        {
            seconslices.Reverse();
        }
        float conversionScale = 5000;
        List<LongVector[]> IntPolys = new List<LongVector[]>() { PolygonGeometry.ToIntegerPoints(firstslices.ToArray(), (int)conversionScale, true, 0) };
        // The second ring's indices start at firstslices.Count, so one index space covers both
        // rings.
        LongVector[] blankSlice = PolygonGeometry.ToIntegerPoints(seconslices.ToArray(), (int)conversionScale, true, firstslices.Count);
        // Orientation is checked again on the integer points, and the array is reversed in place
        // if it came out counterclockwise.
        if (PolygonGeometry.IsCounterClockwise(blankSlice))
        {
            PolygonGeometry.Reverse(blankSlice);
        }
        IntPolys.Add(blankSlice);
        var Eles = Delaunay.Triangulate(IntPolys, null);
        List<Triangle> retlist = new List<Triangle>();
        foreach (var ele in Eles)
        {
            hoe = new Triangle();
            // Indices below firstslices.Count come from the first ring, and the others are shifted
            // back. With a 5-point first ring, index 7 maps to seconslices[2] at secondthickness.
            if (ele.PointA.PointIndex <= firstslices.Count - 1)
            {
                hoe.SetVertexA2(new Vector3(firstslices[ele.PointA.PointIndex], slabThickness));
            }
            else
            {
                hoe.SetVertexA2(new Vector3(seconslices[ele.PointA.PointIndex - firstslices.Count], secondthickness));
            }
            if (ele.PointB.PointIndex <= firstslices.Count - 1)
            {
                hoe.SetVertexB2(new Vector3(firstslices[ele.PointB.PointIndex], slabThickness));
            }
            else
            {
                hoe.SetVertexB2(new Vector3(seconslices[ele.PointB.PointIndex - firstslices.Count], secondthickness));
            }
            if (ele.PointC.PointIndex <= firstslices.Count - 1)
            {
                hoe.SetVertexC2(new Vector3(firstslices[ele.PointC.PointIndex], slabThickness));
            }
            else
            {
                hoe.SetVertexC2(new Vector3(seconslices[ele.PointC.PointIndex - firstslices.Count], secondthickness));
            }
            if (ele.ChildA == null)
            {
                hoe.SnappedA = true;
                hoe.SnappedB = true;
            }
            if (ele.ChildB == null)
            {
                hoe.SnappedB = true;
                hoe.SnappedC = true;
            }
            if (ele.ChildC == null)
            {
                hoe.SnappedC = true;
                hoe.SnappedA = true;
            }
            if(flip)
            {
                var tempXYZ = hoe.GetVertexB2();
                hoe.SetVertexB2(hoe.GetVertexC());
                hoe.SetVertexC2(tempXYZ);
                var tempBool = hoe.SnappedB;
                hoe.SnappedB = hoe.SnappedC;
                hoe.SnappedC = tempBool;
            }
            retlist.Add(hoe);
        }
        return retlist;
    }
}
