using SkiaSharp;
using System.Collections.Generic;

/// <summary>
///     Struktura reprezentująca trójkąt, zawiera trzy liczby całkowite do indeksowania
///     pojedynczych wierzchołków jednego obiektu oraz indeksy trójkątów sąsiednich.
/// </summary>
public partial struct Triangle2 : System.IEquatable<Triangle2> {
    /// <summary>
    /// Every index starts at -1 and is then overwritten, so an omitted neighbour argument stays -1,
    /// which marks a missing neighbour.
    /// </summary>
    public Triangle2(int vertexA, int vertexB, int vertexC, Vector3 normal, int neighborA = -1, int neighborB = -1, int neighborC = -1) {
        VertexIndices = new GridIndex(-1);
        NeighborIndices = new GridIndex(-1);
        Normal = normal;
        VertexIndices[0] = vertexA;
        VertexIndices[1] = vertexB;
        VertexIndices[2] = vertexC;
        NeighborIndices[0] = neighborA;
        NeighborIndices[1] = neighborB;
        NeighborIndices[2] = neighborC;
    }
    /// <summary>
    /// Unlike the constructor default, Empty uses 0 for every vertex and neighbour index, so it
    /// cannot be told apart from a triangle on vertex 0 by its indices alone.
    /// </summary>
    public static readonly Triangle2 Empty = new Triangle2() {
        Normal = Vector3.Zero2,
        VertexIndices = new GridIndex(0, 0, 0),
        NeighborIndices = new GridIndex(0, 0, 0)
    };
    public Vector3 Normal;
    public GridIndex VertexIndices;
    public GridIndex NeighborIndices;
    /// <summary>
    /// Iterator przechodzący przez indeksy trzech trójkątów sąsiednich.
    /// </summary>
    /// <returns>Indeks trójkąta sąsiedniego.</returns>
    public IEnumerable<int> GetNeighborIndices() {
        for (int i = 0; i < 3; i++)
            yield return NeighborIndices[i];
    }
    /// <summary>
    /// Iterator przechodzący przez trzy wierzchołki trójkąta.
    /// </summary>
    /// <returns>Indeks wierzchołka.</returns>
    public IEnumerable<int> GetVertexIndices() {
        for (int i = 0; i < 3; i++)
            yield return VertexIndices[i];
    }
    /// <summary>
    /// Returns the two neighbour indices other than the given one, not vertex indices. A value
    /// found in no slot falls through to the pair in slots 0 and 1.
    /// </summary>
    public IntPair GetEdgeFacingNeighbor(int neighbor) {
        if (NeighborIndices[0] == neighbor)
            return new IntPair(NeighborIndices[1], NeighborIndices[2]);
        else if (NeighborIndices[1] == neighbor)
            return new IntPair(NeighborIndices[0], NeighborIndices[2]);
        else
            return new IntPair(NeighborIndices[0], NeighborIndices[1]);
    }
    /// <summary>
    /// Order is ignored and first may equal second, so a single matching vertex passed twice also
    /// returns true.
    /// </summary>
    public bool ContainsVertexPair(int first, int second) {
        return (VertexIndices[0] == first || VertexIndices[1] == first || VertexIndices[2] == first) && (VertexIndices[0] == second || VertexIndices[1] == second || VertexIndices[2] == second);
    }
    /// <summary>
    /// The comparison is exact, including the float normal, so two triangles with identical indices
    /// but a normal differing by rounding are unequal.
    /// </summary>
    public bool Equals(Triangle2 other) {
        if (!other.Normal.Equals(Normal))
            return false;
        if (!other.VertexIndices.Equals(VertexIndices))
            return false;
        if (!other.NeighborIndices.Equals(NeighborIndices))
            return false;
        return true;
    }
    /// <summary>
    /// Czy wektor jest skierowany w dół.
    /// </summary>
    /// <param name="normal">Wektor normalny do sprawdzenia.</param>
    /// <param name="maxAngle">Dopuszczony kąt odchylenia w stopniach.</param>
    /// <returns>Prawda, jeżeli odchylenie od kierunku w dół nie przekracza dopuszczonego kąta.</returns>
    public bool IsFacingDownWithinAngle(Vector3 normal, float maxAngle) {
        Vector3 vector = normal;
        // Negating the component turns the angle to the up axis into the angle to the down axis.
        // The clamped arc cosine keeps a component slightly beyond ±1 from producing NaN. For a
        // unit normal with component -1 the angle is 0 degrees, and for 0 it is 90.
        float angle = MathUtil.ArcCosineClamped(-vector.Z) * 180f / 3.1415927f;
        if (angle <= maxAngle)
            return true;
        return false;
    }
    /// <summary>
    /// Czy wektor jest skierowany w górę.
    /// </summary>
    /// <param name="normal">Wektor normalny do sprawdzenia.</param>
    /// <param name="maxAngle">Dopuszczony kąt odchylenia w stopniach.</param>
    /// <returns>Prawda, jeżeli odchylenie od kierunku w górę nie przekracza dopuszczonego kąta.</returns>
    public bool IsFacingUpWithinAngle(Vector3 normal, float maxAngle) {
        Vector3 vector = normal;
        // The normal is expected to be unit length; a longer vector shrinks the reported angle.
        float angle = MathUtil.ArcCosineClamped(vector.Z) * 180f / 3.1415927f;
        if (angle <= maxAngle)
            return true;
        return false;
    }
    /// <summary>
    /// Czy co najmniej dwa wierzchołki trójkąta mają ten sam indeks.
    /// </summary>
    public bool HasDuplicateVertices() {
        if (VertexIndices[0] == VertexIndices[1])
            return true;
        if (VertexIndices[1] == VertexIndices[2])
            return true;
        return VertexIndices[2] == VertexIndices[0];
    }
    /// <summary>
    /// The six branches cover every permutation of the other triangle's indices, so reversed
    /// winding still counts as the same vertices.
    /// </summary>
    public bool HasSameVertices(Triangle2 other) {
        if (VertexIndices[0] == other.VertexIndices[0] && VertexIndices[1] == other.VertexIndices[1] && VertexIndices[2] == other.VertexIndices[2])
            return true;
        if (VertexIndices[0] == other.VertexIndices[0] && VertexIndices[1] == other.VertexIndices[2] && VertexIndices[2] == other.VertexIndices[1])
            return true;
        if (VertexIndices[0] == other.VertexIndices[1] && VertexIndices[1] == other.VertexIndices[0] && VertexIndices[2] == other.VertexIndices[2])
            return true;
        if (VertexIndices[0] == other.VertexIndices[2] && VertexIndices[1] == other.VertexIndices[0] && VertexIndices[2] == other.VertexIndices[1])
            return true;
        if (VertexIndices[0] == other.VertexIndices[2] && VertexIndices[1] == other.VertexIndices[1] && VertexIndices[2] == other.VertexIndices[0])
            return true;
        if (VertexIndices[0] == other.VertexIndices[1] && VertexIndices[1] == other.VertexIndices[2] && VertexIndices[2] == other.VertexIndices[0])
            return true;
        return false;
    }
    /// <summary>
    /// Analizuje tablicę punktów i znajduje znormalizowany wektor normalny tej ściany.
    /// </summary>
    /// <param name="points">Tablica pozycji wierzchołków.</param>
    public Vector3 ComputeNormal(Vector3[] points) {
        Vector3 edgeA = points[VertexIndices[1]] - points[VertexIndices[0]], edgeB = points[VertexIndices[2]] - points[VertexIndices[0]];
        // The winding order A→B→C decides which side the normal points to. A degenerate triangle
        // gives a zero cross product, so what comes back depends on how that normalisation handles
        // zero length.
        return Vector3.Cross(edgeA, edgeB).Normalized();
    }
    /// <summary>
    /// Znajduje środek ciężkości dla jednego trójkąta wierzchołków.
    /// </summary>
    public Vector3 ComputeCentroid(Vector3[] points) {
        Vector3[] source = points;
        // For example, the vertices (0,0,0), (3,0,0) and (0,3,0) give the centroid (1,1,0).
        Vector3 first = source[VertexIndices[0]], centroid = (first + source[VertexIndices[1]] + points[VertexIndices[2]]) / 3f;
        return centroid;
    }
    /// <summary>
    /// Pobiera indeksy wierzchołków wskazanej krawędzi.
    /// </summary>
    /// <param name="edge">Indeks krawędzi.</param>
    public GridPosition GetEdgeForVertex(int edge) {
        // Edges are numbered 0 = A-B, 1 = B-C and 2 = C-A; any value other than 0 or 1 selects
        // edge 2.
        if (edge == 0)
            return new GridPosition(VertexIndices[0], VertexIndices[1]);
        else if (edge == 1)
            return new GridPosition(VertexIndices[1], VertexIndices[2]);
        else
            return new GridPosition(VertexIndices[2], VertexIndices[0]);
    }
    /// <summary>
    /// Zwraca indeks krawędzi łączącej dwa wskazane wierzchołki.
    /// </summary>
    public int FindEdgeIndex(int first, int second) {
        // Either direction of the pair matches. The result uses the same 0/1/2 edge numbering as
        // GetEdgeForVertex, and -1 means the triangle lacks this edge.
        if (VertexIndices[0] == first && VertexIndices[1] == second || VertexIndices[0] == second && VertexIndices[1] == first)
            return 0; // Indeks A
        if (VertexIndices[1] == first && VertexIndices[2] == second || VertexIndices[1] == second && VertexIndices[2] == first)
            return 1; // Indeks B
        if (VertexIndices[2] == first && VertexIndices[0] == second || VertexIndices[2] == second && VertexIndices[0] == first)
            return 2; // Indeks C
        return -1;
    }
    /// <summary>
    /// Zwraca pozycję, na której zapisano wskazany trójkąt sąsiedni.
    /// </summary>
    public int FindNeighborSlot(int neighbor) {
        // A neighbour that is not stored still returns 2, so the caller must know the neighbour is
        // present.
        if (NeighborIndices[0] == neighbor)
            return 0; // Indeks A
        if (NeighborIndices[1] == neighbor)
            return 1; // Indeks B
        return 2; // Indeks C
    }
    /// <summary>
    /// Pobiera indeksy wierzchołków wskazanej krawędzi w kolejności obiegu trójkąta.
    /// </summary>
    /// <param name="edge">Indeks krawędzi.</param>
    public IndexPair GetTraversalEdge(int edge) {
        if (edge == 0)
            return new IndexPair(VertexIndices[0], VertexIndices[1]);
        else if (edge == 1)
            return new IndexPair(VertexIndices[1], VertexIndices[2]);
        else
            return new IndexPair(VertexIndices[2], VertexIndices[0]);
    }
    /// <summary>
    /// Pobiera indeksy wierzchołków wskazanej krawędzi, ale w odwróconej kolejności.
    /// </summary>
    /// <param name="edge">Indeks krawędzi.</param>
    public IndexPair GetReverseEdge(int edge) {
        // This gives the edge as the adjacent triangle with consistent winding would traverse it.
        if (edge == 0)
            return new IndexPair(VertexIndices[1], VertexIndices[0]);
        else if (edge == 1)
            return new IndexPair(VertexIndices[2], VertexIndices[1]);
        else
            return new IndexPair(VertexIndices[0], VertexIndices[2]);
    }
    /// <summary>
    /// Zwraca wierzchołek trójkąta, który nie należy do krawędzi wyznaczonej przez podane indeksy.
    /// </summary>
    /// <param name="first">Pierwszy wierzchołek krawędzi.</param>
    /// <param name="second">Drugi wierzchołek krawędzi.</param>
    public int GetOppositeVertex(int first, int second) {
        // If first and second are not both vertices of this triangle, the result can be a vertex
        // of the given edge; anything unmatched falls through to C.
        if (VertexIndices[0] != first && VertexIndices[0] != second)
            return VertexIndices[0];
        if (VertexIndices[1] != first && VertexIndices[1] != second)
            return VertexIndices[1];
        return VertexIndices[2];
    }
    /// <summary>
    /// Pobiera pozycje wierzchołków trójkąta z tablicy i wylicza dla nich wartość względem podanego wektora.
    /// </summary>
    /// <param name="points">Tablica pozycji wierzchołków.</param>
    /// <param name="direction">Wektor kierunku.</param>
    public float ComputeSolidAngle(Vector3[] points, Vector3 direction) {
        return ComputeSolidAngle(points[VertexIndices[0]], points[VertexIndices[1]], points[VertexIndices[2]], direction);
    }

    /// <summary>
    /// Wylicza wartość dla trzech wierzchołków względem podanego wektora.
    /// </summary>
    public float ComputeSolidAngle(Vector3 a, Vector3 b, Vector3 c, Vector3 direction) {
        // Each row is the cross product of one edge's endpoints taken as position vectors: a×b,
        // b×c and c×a, with columns in the component order used below.
        float[,] products = new float[3, 3];
        // Rozwiąż wyznaczniki
        products[0, 0] = a.Y * b.Z - a.Z * b.Y;
        products[0, 1] = a.Z * b.X - a.X * b.Z;
        products[0, 2] = a.X * b.Y - a.Y * b.X;
        products[1, 0] = b.Y * c.Z - b.Z * c.Y;
        products[1, 1] = b.Z * c.X - b.X * c.Z;
        products[1, 2] = b.X * c.Y - b.Y * c.X;
        products[2, 0] = c.Y * a.Z - c.Z * a.Y;
        products[2, 1] = c.Z * a.X - c.X * a.Z;
        products[2, 2] = c.X * a.Y - c.Y * a.X;

        // Wyznacz wagi
        float[] weights = new float[3];
        // The sum a×b + b×c + c×a equals (b-a)×(c-a), twice the triangle's vector area, so the 0.5
        // factor below turns it into the projected area along direction.
        weights[0] = products[0, 0] + products[1, 0] + products[2, 0];
        weights[1] = products[0, 1] + products[1, 1] + products[2, 1];
        weights[2] = products[0, 2] + products[1, 2] + products[2, 2];

        // Normalisation acts on the local copy of direction; the caller's vector is not affected.
        direction.NormalizeInPlace();
        // The sign is positive when direction lies on the same side as the A→B→C winding normal.
        float result = 0.5f * (direction.X * weights[0] + direction.Y * weights[1] + direction.Z * weights[2]);
        return result;
    }
    /// <summary>
    /// Wylicza pole trójkąta rzutowanego na płaszczyznę dwóch pierwszych współrzędnych.
    /// </summary>
    public float ComputeProjectedArea(ref Vector3 a, ref Vector3 b, ref Vector3 c){
        // This is the shoelace formula. The absolute value drops the orientation, so clockwise and
        // counter-clockwise input give the same area. For example, (0,0), (4,0) and (0,3) give 6.
        float half = 0.5f,
            doubled = a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y),
            area = half * System.Math.Abs(doubled);
        return area;
    }
    /// <summary>
    /// Wylicza długość iloczynu wektorowego dwóch krawędzi trójkąta.
    /// </summary>
    /// <param name="points">Tablica pozycji wierzchołków.</param>
    public float ComputeArea(Vector3[] points) {
        Vector3 edgeA = points[VertexIndices[1]] - points[VertexIndices[0]], edgeB = points[VertexIndices[2]] - points[VertexIndices[0]];
        // This is twice the geometric area: the unit right triangle with legs of length 1 returns
        // 1, not 0.5.
        return Vector3.Cross(edgeA, edgeB).LengthSquared();
    }
    /// <summary>
    /// Ta procedura sprawdza, czy podany punkt leży wewnątrz trójkąta wyznaczonego przez trzy wierzchołki.
    /// </summary>
    public bool ContainsPoint(Vector3 a, Vector3 b, Vector3 c, Vector3 point) {
        // Oblicz wektory od wierzchołków do punktu
        Vector3 toA = a - point, toB = b - point, toC = c - point, crossBC = Vector3.Cross(toB, toC), crossCA = Vector3.Cross(toC, toA), crossAB = Vector3.Cross(toA, toB);
        // Sprawdź, czy punkt leży na dowolnym boku trójkąta
        if (crossAB.Length() < 0.000001f) {
            // A near-zero cross product means the point is collinear with this edge, so the result
            // comes only from whether it projects onto that segment. The other edges are not
            // checked.
            ArrowLine line = new ArrowLine(a, b, SkiaSharp.SKColors.Red, (string)null, 1f, false, false);
            if (line.ProjectsOntoSegment(point))
                return true;
            else
                return false;
        }
        if (crossBC.Length() < 0.000001f) {
            ArrowLine line = new ArrowLine(b, c, SkiaSharp.SKColors.Red, (string)null, 1f, false, false);
            if (line.ProjectsOntoSegment(point))
                return true;
            else
                return false;
        }
        if (crossCA.Length() < 0.000001f) {
            // The edge runs from a to c, opposite to the C→A orientation used elsewhere; for a
            // projection test the direction does not matter.
            ArrowLine line = new ArrowLine(a, c, SkiaSharp.SKColors.Red, (string)null, 1f, false, false);
            if (line.ProjectsOntoSegment(point))
                return true;
            else
                return false;
        }
        // Sprawdź, czy wszystkie trzy wektory mają ten sam znak
        if (Vector3.Dot(crossBC, crossCA) < 0)
            return false;
        if (Vector3.Dot(crossBC, crossAB) < 0)
            return false;
        return true;
    }
    /// <summary>
    /// Ta procedura znajduje najbliższy punkt na trójkącie MachineViewElement na jego krawędziach dla podanego punktu
    /// </summary>
    public Vector3 ClosestPoint(Vector3 a, Vector3 b, Vector3 c, Vector3 point, Vector3 normal) {
        // Znajdź rzut punktu na płaszczyznę trójkąta
        AxiralleToor projector = new AxiralleToor(normal, a);
        // The projection onto the triangle's plane comes first, because ContainsPoint only gives
        // meaningful results for coplanar points.
        Vector3 projected = projector.ProjectToPlane(point);
        // Jeżeli punkt znajduje się wewnątrz trójkąta to przerwij operację
        if (ContainsPoint(a, b, c, projected))
            return projected;
        // Znajdź najbliższy punkt na każdej linii
        ArrowLine lineAB = new ArrowLine(a, b, SkiaSharp.SKColors.Purple, (string)null, 1f, false, false);
        ArrowLine lineBC = new ArrowLine(b, c, SkiaSharp.SKColors.Purple, (string)null, 1f, false, false);
        ArrowLine lineCA = new ArrowLine(c, a, SkiaSharp.SKColors.Purple, (string)null, 1f, false, false);
        Vector3 closestAB = lineAB.ClosestPoint(projected), closestBC = lineBC.ClosestPoint(projected), closestCA = lineCA.ClosestPoint(projected);
        float distanceAB = (projected - closestAB).LengthSquared(), distanceBC = (projected - closestBC).LengthSquared(), distanceCA = (projected - closestCA).LengthSquared();
        // A tie between AB and BC keeps AB; other ties go to the later edge.
        if (distanceAB <= distanceBC) {
            if (distanceAB < distanceCA)
                return closestAB;
        }
        if (distanceBC < distanceAB && distanceBC < distanceCA)
            return closestBC;
        return closestCA;
    }
    /// <summary>
    /// Sprawdza, czy trójkąt ma krawędź skierowaną od pierwszego do drugiego wierzchołka
    /// </summary>
    public bool HasDirectedEdge(int from, int to) {
        if (VertexIndices[0] == from && VertexIndices[1] == to)
            return true;
        if (VertexIndices[1] == from && VertexIndices[2] == to)
            return true;
        if (VertexIndices[2] == from && VertexIndices[0] == to)
            return true;
        return false;
    }
    /// <summary>
    /// Sprawdza, czy trójkąt ma krawędź skierowaną od drugiego do pierwszego wierzchołka
    /// </summary>
    public bool HasReverseEdge(int from, int to) {
        if (VertexIndices[1] == from && VertexIndices[0] == to)
            return true;
        if (VertexIndices[2] == from && VertexIndices[1] == to)
            return true;
        if (VertexIndices[0] == from && VertexIndices[2] == to)
            return true;
        return false;
    }
    /// <summary>
    /// Wypisuje dane trójkąta do dziennika diagnostycznego
    /// </summary>
    public void LogDump(int index, Vector3 a, Vector3 b, Vector3 c, Vector3? point) {
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530104) + index);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530094) + VertexIndices.Index0 + ResourceStrings.GetString(1582499431) + VertexIndices.Index1 + ResourceStrings.GetString(1582499431) + VertexIndices.Index2);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530266) + GeometryExtensions.FormatVector3d(a, ResourceStrings.GetString(1582530249)));
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530266) + GeometryExtensions.FormatVector3d(b, ResourceStrings.GetString(1582530249)));
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530266) + GeometryExtensions.FormatVector3d(c, ResourceStrings.GetString(1582530249)));
        if (point.HasValue) {
            // These distances are used only for comparison, so any monotonic length measure is
            // enough here.
            float distanceA = (point.Value - a).Length(), distanceB = (point.Value - b).Length(), distanceC = (point.Value - c).Length();
            if (distanceA < distanceB && distanceA < distanceC)
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530240) + VertexIndices.Index0.ToString());
            else if (distanceB < distanceC)
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530200) + VertexIndices.Index1.ToString());
            else
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530224) + VertexIndices.Index2.ToString());
        }
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530379) + NeighborIndices.Index0 + ResourceStrings.GetString(1582499431) + NeighborIndices.Index1 + ResourceStrings.GetString(1582499431) + NeighborIndices.Index2);
    }
    /// <summary>
    /// Ta procedura określa, przez którą krawędź trójkąta przechodzi podana linia
    /// </summary>
    public int FindSideOfPoint(Vector2 origin, Vector2 direction, Vector3 a, Vector3 b, Vector3 c) {
        PointHit hitAB;
        // Only the segment parameter is checked, between 0 and 1 inclusive; the ray direction is
        // not. A crossing behind the origin still counts, and a line through a shared vertex
        // reports the earlier edge.
        hitAB = GeometryUtil.IntersectRaySegment(origin, direction, a, b);
        if (hitAB.Score <= 1f && hitAB.Score >= 0f)
            return 0;
        PointHit hitBC;
        hitBC = GeometryUtil.IntersectRaySegment(origin, direction, b, c);
        if (hitBC.Score <= 1f && hitBC.Score >= 0f)
            return 1;
        PointHit hitCA;
        hitCA = GeometryUtil.IntersectRaySegment(origin, direction, c, a);
        if (hitCA.Score <= 1f && hitCA.Score >= 0f)
            return 2;
        return -1;
    }
    /// <summary>
    /// Ta procedura sprawdza, czy linia przecina trójkąt, i zwraca informację o punkcie przecięcia oraz indeksie wierzchołka.
    /// </summary>
    public Tile ComputeEdgeCrossing(Vector3 start, int skipEdge, Vector2 direction, Vector3 a, Vector3 b, Vector3 c, List<int>[] vertexNeighbors) {
        Tile result = default(Tile);
        result.Min = start;
        result.IsVisible = false;
        result.Columns = skipEdge;
        // The direction is normalised before any intersection is computed, so the hit positions
        // are consistent along the ray.
        direction.Normalize();

        // Sprawdź, czy punkt wyjścia promienia jest jednym z wierzchołków trójkąta
        if (start == a || start == b || start == c) {
            Vector3 edgeStart = b, edgeEnd = c;
            int slot = 0;
            if (start == a) {
                edgeStart = b;
                edgeEnd = c;
                slot = 1;
            }
            else if (start == b) {
                edgeStart = a;
                edgeEnd = c;
                slot = 2;
            }
            else {
                edgeStart = a;
                edgeEnd = b;
                slot = 0;
            }
            PointHit hit = GeometryUtil.IntersectRaySegment(start.Xy(), direction, edgeStart, edgeEnd);
            if (hit.IsHit) {
                result.Max = hit.Position;
                result.IsVisible = true;
                // A hit anywhere on the opposite edge, its ends included, passes to that edge's
                // neighbour.
                if (hit.Score >= 0f && hit.Score <= 1f)
                    result.Indices = new int[1] { NeighborIndices[slot] };
            }
        }
        else {
            // Oblicz przecięcie promienia z każdą krawędzią trójkąta
            PointHit hitAB = GeometryUtil.IntersectRaySegment(start.Xy(), direction, a, b);
            PointHit hitBC = GeometryUtil.IntersectRaySegment(start.Xy(), direction, b, c);
            PointHit hitCA = GeometryUtil.IntersectRaySegment(start.Xy(), direction, c, a);

            // Sprawdź, czy promień przecina jedną z krawędzi
            if (hitAB.IsHit && hitAB.Score <= 1f && hitAB.Score >= 0f && hitAB.Weight > 0f && skipEdge != 0) {
                result.Max = hitAB.Position;
                result.IsVisible = true;
                result.Rows = 0;
                // Sprawdź, czy punkt przecięcia znajduje się na wierzchołku trójkąta
                if (hitAB.Score == 0f)
                    result.Indices = vertexNeighbors[VertexIndices[0]].ToArray();
                else if (hitAB.Score == 1f)
                    result.Indices = vertexNeighbors[VertexIndices[1]].ToArray();
                else
                    result.Indices = new int[1] { NeighborIndices[0] };
            }
            else if (hitBC.IsHit && hitBC.Score <= 1f && hitBC.Score >= 0f && hitBC.Weight > 0f && skipEdge != 1) {
                result.Max = hitBC.Position;
                result.IsVisible = true;
                result.Rows = 1;
                // Sprawdź, czy punkt przecięcia znajduje się na wierzchołku trójkąta
                if (hitBC.Score == 0f)
                    result.Indices = vertexNeighbors[VertexIndices[1]].ToArray();
                else if (hitBC.Score == 1f)
                    result.Indices = vertexNeighbors[VertexIndices[2]].ToArray();
                else
                    result.Indices = new int[1] { NeighborIndices[1] };
            }
            else if (hitCA.IsHit && hitCA.Score <= 1f && hitCA.Score >= 0f && hitCA.Weight > 0f && skipEdge != 2) {
                result.Max = hitCA.Position;
                result.IsVisible = true;
                result.Rows = 2;
                // Sprawdź, czy punkt przecięcia znajduje się na wierzchołku trójkąta
                if (hitCA.Score == 0f)
                    result.Indices = vertexNeighbors[VertexIndices[2]].ToArray();
                else if (hitCA.Score == 1f)
                    result.Indices = vertexNeighbors[VertexIndices[0]].ToArray();
                else
                    result.Indices = new int[1] { NeighborIndices[2] };
            }
        }
        return result;
    }
}
