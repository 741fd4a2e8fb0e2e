/// <summary>
/// Traces the outlines of every region of pixels whose first channel equals a given byte and
/// returns them as nested polygons. GetContours runs four steps in a fixed order. CollectEdges
/// walks the pixel corners, marching-squares style, and records one directed edge per boundary
/// crossing, keyed by its start point. LinkLoops follows those keys into closed point loops,
/// DropCollinear removes straight-run vertices and can mirror Y, and BuildHierarchy nests the
/// polygons by containment. Coordinates are pixel corners multiplied by scale, and edge endpoints
/// sit at side midpoints half a scale step from a corner.
/// </summary>
internal sealed class ContourTracer
{
    private int width;

    private int height;

    /// <summary>
    /// Byte stride of one pixel; only the first byte of each pixel is ever compared.
    /// </summary>
    private int channels;

    private byte[] pixels;

    /// <summary>
    /// When set, DropCollinear mirrors each Y as height * scale - Y.
    /// </summary>
    private bool flipY;

    /// <summary>
    /// Multiplier from pixel-corner coordinates to output coordinates; the constructor argument
    /// replaces this default.
    /// </summary>
    private int scale = 2;

    public ContourTracer(byte[] pixels, int width, int height, bool flipY = true, int channels = 1, int scale = 2)
    {
        this.width = width;
        this.height = height;
        this.channels = channels;
        this.pixels = pixels;
        this.scale = scale;
        this.flipY = flipY;
        // The buffer must hold exactly width * height * channels bytes, row by row, or
        // construction throws; for example, 4 x 3 pixels with 2 channels need 24 bytes.
        if (width * height * channels != pixels.Length)
        {
            throw new Exception(EncodedStringTable.LookupString(-2032454701));
        }
    }

    /// <summary>
    /// Returns the byte offset of the first channel of pixel (x, y); with width 4 and channels 2,
    /// pixel (1, 2) starts at (2 * 4 + 1) * 2 = 18.
    /// </summary>
    public int ToIndex(int x, int y)
    {
        int row = y;
        return (row * width + x) * channels;
    }

    /// <summary>
    /// Returns an empty list when no pixel matches value, because no edges are collected.
    /// </summary>
    public List<ContourNode> GetContours(byte value)
    {
        Dictionary<LongPoint, LongPoint> edges = CollectEdges(value);
        List<List<LongPoint>> loops = LinkLoops(edges);
        List<LongPoint[]> polygons = DropCollinear(loops);
        return BuildHierarchy(polygons);
    }

    /// <summary>
    /// Builds the directed boundary edges for value in scaled coordinates; Dictionary.Add throws if
    /// two edges share a start point.
    /// </summary>
    private Dictionary<LongPoint, LongPoint> CollectEdges(byte value)
    {
        int px, py;
        Dictionary<LongPoint, LongPoint> edges = new Dictionary<LongPoint, LongPoint>();
        int y, caseIndex, x0, x1, y0, y1, x, scanX, scanY;
        bool left, here;
        int minX = int.MaxValue;
        int maxX = int.MinValue;
        int minY = int.MaxValue;
        int maxY = int.MinValue;

        // The first pass finds the bounding box of matching pixels; if none match, the bounds stay
        // inverted after widening, and the corner loops below run zero times.
        for (scanX = 0; scanX < width; scanX++)
        {
            for (scanY = 0; scanY < height; scanY++)
            {
                int index = (scanY * width + scanX) * channels;
                if (pixels[index] == value)
                {
                    minX = Math.Min(scanX, minX);
                    minY = Math.Min(scanY, minY);
                    maxX = Math.Max(scanX, maxX);
                    maxY = Math.Max(scanY, maxY);
                }
            }
        }

        bool lastHere, lastLeft, aboveLeft, above;
        lastHere = false;
        lastLeft = false;
        // Widening by 2 keeps a ring of non-matching corners around the region; the upper bounds
        // are inclusive because corner columns and rows run from 0 to width and to height.
        minX = Math.Max(minX - 2, 0);
        maxX = Math.Min(maxX + 2, width);
        minY = Math.Max(minY - 2, 0);
        maxY = Math.Min(maxY + 2, height);
        // Columns are outer and rows inner, so the previous iteration's here and left become this
        // corner's above and aboveLeft. At the start of a column, the carried flags come from row
        // maxY of the previous column: either height, where here and left stay false, or a widened
        // row with no matches, so they are false.
        for (x = minX; x <= maxX; x++)
        {
            for (y = minY; y <= maxY; y++)
            {
                // The flags describe the pixels touching corner (x, y): aboveLeft (x-1, y-1),
                // above (x, y-1), left (x-1, y), here (x, y). Pixels outside the image count as
                // not matching; the border branches below never read them.
                aboveLeft = false;
                left = false;
                above = false;
                here = false;
                int current = (y * width + x) * channels;
                int previous = current - channels;
                if (x == 0)
                {
                    if (y == 0)
                    {
                        here = pixels[current] == value;
                    }
                    else if (y == height)
                    {
                        above = lastHere;
                    }
                    else
                    {
                        above = lastHere;
                        here = pixels[current] == value;
                    }
                }
                else if (x == width)
                {
                    if (y == 0)
                    {
                        left = pixels[previous] == value;
                    }
                    else if (y == height)
                    {
                        aboveLeft = lastLeft;
                    }
                    else
                    {
                        aboveLeft = lastLeft;
                        left = pixels[previous] == value;
                    }
                }
                else if (y == 0)
                {
                    left = pixels[previous] == value;
                    here = pixels[current] == value;
                }
                else if (y == height)
                {
                    aboveLeft = lastLeft;
                    above = lastHere;
                }
                else
                {
                    aboveLeft = lastLeft;
                    left = pixels[previous] == value;
                    above = lastHere;
                    here = pixels[current] == value;
                }

                lastHere = here;
                lastLeft = left;
                // Corner (x, y) maps to (px, py), and x0, x1, y0, y1 are the midpoints of the four
                // pixel sides meeting there. With scale 2 and corner (3, 1): px 6, py 2, x0 5, x1
                // 7, y0 1, y1 3.
                px = x * scale;
                py = y * scale;
                int half = scale / 2;
                x0 = px - half;
                x1 = px + half;
                y0 = py - half;
                y1 = py + half;
                // The flags form a 4-bit case: aboveLeft 8, above 4, here 2, left 1. Cases 0 and
                // 15 add nothing, the diagonal cases 5 and 10 add two edges, and the rest add one.
                // With only here set, case 2 adds an edge from (x1, py) to (px, y1).
                caseIndex = 0;
                if (aboveLeft)
                    caseIndex += 8;
                if (above)
                    caseIndex += 4;
                if (here)
                    caseIndex += 2;
                if (left)
                    caseIndex += 1;
                switch (caseIndex)
                {
                    case 0:
                        break;
                    case 15:
                        break;
                    case 1:
                        edges.Add(new LongPoint(px, y1), new LongPoint(x0, py));
                        break;
                    case 2:
                        edges.Add(new LongPoint(x1, py), new LongPoint(px, y1));
                        break;
                    case 3:
                        edges.Add(new LongPoint(x1, py), new LongPoint(x0, py));
                        break;
                    case 4:
                        edges.Add(new LongPoint(px, y0), new LongPoint(x1, py));
                        break;
                    case 5:
                        edges.Add(new LongPoint(px, y0), new LongPoint(x0, py));
                        edges.Add(new LongPoint(px, y1), new LongPoint(x1, py));
                        break;
                    case 6:
                        edges.Add(new LongPoint(px, y0), new LongPoint(px, y1));
                        break;
                    case 7:
                        edges.Add(new LongPoint(px, y0), new LongPoint(x0, py));
                        break;
                    case 8:
                        edges.Add(new LongPoint(x0, py), new LongPoint(px, y0));
                        break;
                    case 9:
                        edges.Add(new LongPoint(px, y1), new LongPoint(px, y0));
                        break;
                    case 10:
                        edges.Add(new LongPoint(x0, py), new LongPoint(px, y1));
                        edges.Add(new LongPoint(x1, py), new LongPoint(px, y0));
                        break;
                    case 11:
                        edges.Add(new LongPoint(x1, py), new LongPoint(px, y0));
                        break;
                    case 12:
                        edges.Add(new LongPoint(x0, py), new LongPoint(x1, py));
                        break;
                    case 13:
                        edges.Add(new LongPoint(px, y1), new LongPoint(x1, py));
                        break;
                    case 14:
                        edges.Add(new LongPoint(x0, py), new LongPoint(px, y1));
                        break;
                }
            }
        }

        return edges;
    }

    /// <summary>
    /// Joins the edges into closed loops and empties the dictionary. Each loop starts at whichever
    /// entry enumerates first and looks up the current end point as the next start point until it
    /// returns to the loop's start. Each start point visited is stored once, so the loop lists its
    /// vertices in edge direction without repeating the first.
    /// </summary>
    private List<List<LongPoint>> LinkLoops(Dictionary<LongPoint, LongPoint> edges)
    {
        List<List<LongPoint>> loops = new List<List<LongPoint>>();
        while (edges.Count > 0)
        {
            List<LongPoint> temp = new List<LongPoint>();
            bool c = false;
            var aa = edges.ElementAt(0);
            temp.Add(aa.Key);
            LongPoint start = aa.Key;
            LongPoint cur = aa.Value;
            edges.Remove(aa.Key);
            LongPoint desse = new LongPoint(0L, 0L);
            while (!c)
            {
                if (edges.TryGetValue(cur, out desse))
                {
                    edges.Remove(cur);
                    temp.Add(cur);
                    cur = desse;

                    if (cur.IsSamePoint(ref start))
                    {
                        c = true;
                    }
                }
            }

            if (c)
            {
                loops.Add(temp);
            }
        }

        return loops;
    }

    /// <summary>
    /// Drops each vertex whose incoming and outgoing steps are the same vector, testing against the
    /// unmodified loop so removals do not affect neighbouring tests. With scale 2, in (1, 2), (3,
    /// 2), (5, 2) both steps are (2, 0), so (3, 2) goes; any change of step length or direction
    /// keeps the vertex.
    /// </summary>
    private List<LongPoint[]> DropCollinear(List<List<LongPoint>> loops)
    {
        List<LongPoint[]> result = new List<LongPoint[]>(loops.Count);
        foreach (List<LongPoint> loop in loops)
        {
            bool[] collinear = new bool[loop.Count];
            int removed = 0;

            for (int i = 0; i < loop.Count; i++)
            {
                int next = (i + 1) % loop.Count;
                int prev = (i + loop.Count - 1) % loop.Count;
                long inX = loop[i].RefX - loop[prev].RefX;
                long inY = loop[i].RefY - loop[prev].RefY;
                long outX = loop[next].RefX - loop[i].RefX;
                long outY = loop[next].RefY - loop[i].RefY;
                if (inX == outX && inY == outY)
                {
                    collinear[i] = true;
                    removed += 1;
                }
            }

            // Survivors keep their loop order; with flipY, height 10 and scale 2, a Y of 4 becomes
            // 20 - 4 = 16.
            LongPoint[] points = new LongPoint[loop.Count - removed];
            int count = 0;
            for (int i = 0; i < loop.Count; i++)
            {
                if (!collinear[i])
                {
                    if (flipY)
                    {
                        points[count].RefX = loop[i].RefX;
                        points[count].RefY = height * scale - loop[i].RefY;
                    }
                    else
                    {
                        points[count].RefX = loop[i].RefX;
                        points[count].RefY = loop[i].RefY;
                    }

                    count += 1;
                }
            }

            result.Add(points);
        }

        return result;
    }

    /// <summary>
    /// Each ContourNode is built with scale and flipY, then the nodes are sorted by Area, largest
    /// first.
    /// </summary>
    private List<ContourNode> BuildHierarchy(List<LongPoint[]> polygons)
    {
        List<ContourNode> nodes = new List<ContourNode>(polygons.Count);
        foreach (LongPoint[] polygon in polygons)
        {
            nodes.Add(new ContourNode(polygon, scale, flipY));
        }

        nodes = nodes.OrderByDescending(node => node.Area).ToList();
        List<ContourNode> roots = new List<ContourNode>();
        // Each candidate goes under the first root that contains it, or becomes a new root.
        // Because of the sort, every root it is tested against has at least its Area; placement
        // below that root is left to AddChild.
        while (nodes.Count > 0)
        {
            ContourNode candidate = nodes[0];
            nodes.RemoveAt(0);
            bool placed = false;
            foreach (ContourNode root in roots)
            {
                if (root.Contains(candidate))
                {
                    root.AddChild(candidate);
                    placed = true;
                    break;
                }
            }

            if (!placed)
            {
                roots.Add(candidate);
            }
        }

        return roots;
    }
}
