/*
 * Builds a triangle mesh with shared vertex indices and per-edge neighbor links, then analyses it
 * for holes, inconsistent faces and self-intersections. Build, SplitIntoComponents and both merge
 * helpers follow the same order: a flat array of three positions per face goes to WeldVertices,
 * which assigns shared indices and drops collapsed faces, then AssignNeighbors links faces across
 * shared edges and records non-manifold, boundary, duplicate and crease edges, then UpdateBuffers
 * runs. BuildEdgeLoops and BuildEdgeLoopsByVertex read the boundary edges from AssignNeighbors and
 * chain them into planar and non-planar hole loops, which GetEdgeLoops returns as copies.
 * FlagSharpEdges and FindNearbyPairs read the welded vertices and face links and fill their own
 * result fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FMesh)]
public partial class FaceMesh : Mesh, IModelProvider
{
    /// <summary>
    /// Конструктор меша
    /// </summary>
    /// <param name="_color">Цвет меша</param>
    /// <param name="_trgs">Треугольники меша</param>
    public FaceMesh(SKColor _color, List<Triangle> _trgs) : base(AppSettings.ToUnsigned(_trgs.Count), _color) { Build(_trgs); }

    /// <summary>
    /// количество свойств
    /// </summary>
    public short PropertyCount => 0;

    /// <summary>
    /// запись в бинарник
    /// </summary>
    public new void LoadModel(IValueSetter binaryWriter)
    {
        // Base data is written only when SerializationHelper.SkipBaseData is false, and the
        // property block always follows it; ReadModel reads in the same order, so the two must
        // change together or streams stop lining up.
        if (!SerializationHelper.SkipBaseData) { base.LoadModel(binaryWriter); }
        SerializationHelper.WriteProperties(binaryWriter, PropertyCount);
    }

    public new void ReadModel(IValueReader binaryReader)
    {
        // Mirrors LoadModel: the same SkipBaseData flag must be in effect when reading as when
        // writing, or the property block is read from the wrong position.
        if (!SerializationHelper.SkipBaseData) { base.ReadModel(binaryReader); }
        SerializationHelper.ReadProperties(binaryReader);
    }

    /// <summary>
    /// Заполнение индексов для меша на основе имеющихся массивов грани и вершины
    /// </summary>
    public void Build(List<Triangle> _trgs)
    {
        // Corner k of triangle i is stored at i*3+k in A, B, C order; WeldVertices reads the array
        // with the same j*3+k layout, so the two must agree.
        Vector3[] m_vertexes = new Vector3[3 * _trgs.Count];

        // The face array is sized to the triangle count before the loop so that each face slot
        // exists when its normal is assigned below.
        SetFaces(new Triangle2[_trgs.Count]);

        for (int i = 0; i < _trgs.Count; i++)
        {
            // The normal is recomputed from the triangle's current corners before it is copied, so
            // each face starts with a normal that matches its vertices.
            _trgs[i].UpdateNormal();
            GetFaces()[i].Normal = _trgs[i].GetNormal();
            m_vertexes[i * 3] = _trgs[i].GetVertexA();
            m_vertexes[i * 3 + 1] = _trgs[i].GetVertexB();
            m_vertexes[i * 3 + 2] = _trgs[i].GetVertexC();
        }

        // Welding must come before AssignNeighbors, because neighbors are found through shared
        // vertex indices; here positions the 0.0005 comparer treats as equal become one vertex,
        // and progress output is off.
        WeldVertices(m_vertexes, 30, 30, false, new VertexComparer(0.0005f));
        AssignNeighbors(60, 40, false);

        UpdateBuffers();
    }

    /// <summary>
    /// Заполнение индексов для меша на основе имеющихся массивов грани и вершины
    /// </summary>
    /// <param name="_vertArr"></param>
    /// <param name="_precision"></param>
    /// <param name="_numBlocks"></param>
    /// <param name="_isNeedWriteToConsole"></param>
    /// <param name="_comparer"></param>
    public void WeldVertices(Vector3[] _vertArr, int _precision, int _numBlocks, bool _isNeedWriteToConsole, IEqualityComparer<Vector3> _comparer)
    {
        // Maps each distinct position to its vertex index; when a comparer is given it replaces
        // the default equality, so near-equal positions share one index.
        Dictionary<Vector3, int> vertexHavah = new Dictionary<Vector3, int>(_vertArr.Length);
        if (_comparer != null)
            vertexHavah = new Dictionary<Vector3, int>(_vertArr.Length, _comparer);

        // c is the number of faces per progress block and i starts at _precision, so a report
        // fires each time j passes the next block boundary. Example: 3000 faces and 30 blocks give
        // c = 100, with reports at j = 1, 101, 201 and so on.
        int c = faces.Length / _numBlocks;
        int i = _precision;
        int a = 0;
        int j;

        int k;
        List<int> ul;

        InitializeFaces();

        for (j = 0; j < faces.Length; j++)
        {
            for (k = 0; k < 3; k++)
            {
                int indx = 0;

                int tHash = j * 3 + k;

                // A new position gets index Count before insertion, so indices are 0, 1, 2, ... in
                // first-seen order. Example: triangles (A,B,C) then (C,B,D) get indices 0,1,2 then
                // 2,1,3.
                if (!vertexHavah.TryGetValue(_vertArr[tHash], out indx))
                {
                    vertexHavah.Add(_vertArr[tHash], vertexHavah.Count);
                    indx = vertexHavah.Count - 1;
                }
                faces[j].VertexIndices[k] = indx;
            }
            if (_isNeedWriteToConsole)
                if ((i - _precision) * c < j)
                {
                    i++;
                    ProgressReporter.Report(j, GetFaces().Length, ResourceStrings2.WeldingVerticesText());

                }
        }
        // The vertex array depends on the keys coming back in the order they were added, so that
        // each key's array position equals the index stored in the faces.
        vertices = vertexHavah.Keys.ToArray();

        // degenerateFaces is reset on every call, so it only holds faces collapsed by this weld.
        degenerateFaces = new List<int[]>();
        var nln = new HashSet<int>();
        // A face with a repeated vertex index had two corners welded onto one point and has no
        // area; such faces are collected here and removed below.
        for (a = 0; a < faces.Length; a++)
            if (faces[a].HasDuplicateVertices())
                nln.Add(a);

        if (nln.Count > 0)
        {
            // Survivors are copied in their original order into an array shorter by the number
            // removed; each removed face's three indices are kept in degenerateFaces. Example: 10
            // faces with faces 3 and 7 collapsed leave 8 faces, with old face 4 now at index 3.
            var nlnn = new Triangle2[faces.Length - nln.Count];
            int off = 0;

            for (i = 0; i < faces.Length; i++)
                if (!nln.Contains(i))
                {
                    nlnn[off] = faces[i];
                    off++;
                }
                else
                {
                    ul = new List<int>();
                    ul.Add(faces[i].VertexIndices[0]);
                    ul.Add(faces[i].VertexIndices[1]);
                    ul.Add(faces[i].VertexIndices[2]);
                    degenerateFaces.Add(ul.ToArray());
                }



            faces = nlnn;


            // These run only when faces were removed, to drop vertices no remaining face uses and
            // to refresh the stored counts.
            RemoveUnusedVertices();
            UpdateCounts();
        }



    }

    /// <summary>
    /// заполнение массива индексов соседних треугольников
    /// </summary>
    public void AssignNeighbors(int _preci, int _nbb, bool _go)
    {
        // Rebuilds every topology result from scratch: the non-manifold, boundary, duplicate and
        // crease collections are all recreated below, so earlier results never carry over.
        ResetTopology();

        int g1 = 0, g2 = 0, v, t, t2, num;
        GridIndex ar;
        int ptr = 0, nba;
        int tmp, i, nd;
        int h;
        float d, md;
        List<int> ul;
        int nln;

        // plist[v] lists the faces that use vertex v; a face found in both endpoint lists of an
        // edge shares that edge.
        List<int>[] plist = GetVertexFaceLists();

        // A zero block count is raised to 1 so that the progress block size c below never divides
        // by zero.
        if (_nbb == 0)
            _nbb = 1;

        int c = faces.Length / _nbb;
        i = _preci;
        g1 = 0;
        g2 = 0;
        v = 0;
        ptr = -1;

        ul = new List<int>(10);
        nln = 0;

        nonManifoldEdges = new HashSet<IndexPair>();
        boundaryEdges = new HashSet<IndexPair>();
        duplicateFaces = new List<int>();

        BoundsRect we;
        List<BoundsRect> lwe = new List<BoundsRect>();


        // Every slot starts unlinked, so the loop below only handles edges with no partner yet;
        // once a link is made, the partner's slot is filled too and that edge is not searched
        // again from the other side.
        for (nd = 0; nd < faces.Length; nd++)
            for (h = 0; h < 3; h++)
                faces[nd].NeighborIndices[h] = -1;

        for (num = 0; num < faces.Length; num++)
        {
            for (nba = 0; nba < 3; nba++)
                if (faces[num].NeighborIndices[nba] == -1)
                {
                    ar = faces[num].VertexIndices;
                    // Edge nba runs from corner nba to the next corner, and v is the remaining
                    // corner: slot 0 is First→Second with Third opposite, slot 1 is Second→Third
                    // with First opposite, slot 2 is Third→First with Second opposite.
                    if (nba == 0)
                    {
                        g1 = ar.First;
                        g2 = ar.Second;
                        v = ar.Third;
                    }
                    else
                    {
                        if (nba == 1)
                        {
                            g1 = ar.Second;
                            g2 = ar.Third;
                            v = ar.First;
                        }
                        else
                        {
                            g1 = ar.Third;
                            g2 = ar.First;
                            v = ar.Second;
                        }
                    }
                    ptr = -1;
                    nln = 0;
                    // Any face other than num that appears in both vertex lists shares edge g1–g2.
                    // The first match goes to ptr; a second match means three or more faces meet
                    // at the edge, so all candidates are gathered in ul, counted in nln, and the
                    // edge is recorded once as non-manifold in whichever direction it was first
                    // seen.
                    foreach (int im in plist[g1])
                    {
                        if (im != num)
                        {
                            foreach (int im2 in plist[g2])
                            {
                                if (im2 != num)
                                {
                                    if (im == im2)
                                    {
                                        if (ptr == -1)
                                            ptr = im;
                                        else
                                        {
                                            if (nln == 0)
                                            {
                                                ul.Clear();
                                                ul.Add(ptr);
                                                nln++;
                                            }

                                            ul.Add(im);
                                            nln++;

                                            if (!nonManifoldEdges.Contains(new IndexPair(g1, g2)))
                                                if (!nonManifoldEdges.Contains(new IndexPair(g2, g1)))
                                                    nonManifoldEdges.Add(new IndexPair(g1, g2));
                                        }


                                        // A candidate whose third vertex is also v uses the same
                                        // three vertices as face num and is recorded as a
                                        // duplicate; it can be recorded more than once, which the
                                        // Distinct call at the end removes.
                                        if (faces[im].GetOppositeVertex(g1, g2) == v)
                                            duplicateFaces.Add(im);
                                    }


                                }
                            }
                        }
                    }


                    // With several candidates, only those that hold the edge reversed (winding
                    // consistent with face num) are considered, and the one with the largest
                    // AngleBetween value against face num's normal is chosen. md starts at
                    // float.MinValue so the first such candidate always wins at first; if none
                    // holds the reversed edge, the first candidate in ul is kept.
                    if (nln > 0)
                    {
                        ptr = ul[0];
                        md = float.MinValue;

                        for (t = 0; t < nln; t++)
                        {
                            tmp = ul[t];

                            if (faces[tmp].HasReverseEdge(g1, g2))
                            {
                                d = MathUtil.AngleBetween(faces[num].Normal, faces[tmp].Normal);

                                if (d > md)
                                {
                                    md = d;
                                    ptr = tmp;
                                }
                            }
                        }
                    }

                    // The link is made on both sides: FindEdgeIndex gives the partner's slot for
                    // the same edge, which is set back to num so the pair points at each other.
                    if (ptr != -1)
                    {
                        faces[num].NeighborIndices[nba] = ptr;

                        t2 = faces[ptr].FindEdgeIndex(g1, g2);
                        faces[ptr].NeighborIndices[t2] = num;

                        // When IsCreaseEdge holds for the two normals, the edge and both faces are
                        // stored in a BoundsRect and handed to SetCreaseEdges once the whole pass
                        // is done.
                        if (VertexWelder.IsCreaseEdge(ref faces[num].Normal, ref faces[ptr].Normal))
                        {
                            we = new BoundsRect(g1, g2, num, ptr);
                            lwe.Add(we);
                        }
                    }
                    else
                        if (!boundaryEdges.Contains(new IndexPair(g1, g2, num)))
                        if (!boundaryEdges.Contains(new IndexPair(g2, g1, num)))
                            boundaryEdges.Add(new IndexPair(g1, g2, num));
                }

            // Same block-based progress reporting as in WeldVertices, shown only when _go is true.
            if (_go)
                if ((i - _preci) * c < num)
                {
                    i++;
                    ProgressReporter.Report(num, faces.Length, ResourceStrings2.LinkingFacesText());
                }
        }


        // One duplicate face can be found from each of its three edges, so the list is reduced to
        // distinct indices.
        if (duplicateFaces.Count > 0)
            duplicateFaces = duplicateFaces.Distinct().ToList();

        SetCreaseEdges(lwe.ToArray());
    }


    /// <summary>
    /// Links each edge to the first other face that holds both its vertices, by scanning every face
    /// for every unlinked edge, so the cost grows with the square of the face count. Edge j runs
    /// from corner j to corner (j+1)%3, and only face i's own slot is set here; the partner fills
    /// its slot when its own edge is scanned.
    /// </summary>
    public static void LinkNeighbors(Triangle2[] _trgrs)
    {
        int i, j, l;
        for (int a = 0; a < _trgrs.Length; a++)
            for (int n = 0; n < 3; n++)
                _trgrs[a].NeighborIndices[n] = -1;

        for (i = 0; i < _trgrs.Length; i++)
            for (j = 0; j < 3; j++)
                if (_trgrs[i].NeighborIndices[j] == -1)
                {
                    int c = j;
                    int d = (j + 1) % 3;
                    int fv = _trgrs[i].VertexIndices[c];
                    int sv = _trgrs[i].VertexIndices[d];
                    for (l = 0; l < _trgrs.Length; l++)
                        if (l != i && _trgrs[l].ContainsVertexPair(fv, sv))
                        {
                            _trgrs[i].NeighborIndices[j] = l;
                            break;
                        }
                }
    }
    /// <summary>
    /// Returns true only when every edge has a neighbor and every link is mutual. Example: if face
    /// 4's slot 1 points to face 9 and FindEdgeIndex puts that edge at face 9's slot 2, then face
    /// 9's slot 2 must hold 4; any -1 slot, as on an open boundary, returns false at once.
    /// </summary>
    public static bool ValidateLinks(Triangle2[] _trgs)
    {
        for (int i = 0; i < _trgs.Length; i++)
            for (int j = 0; j < 3; j++)
            {
                if (_trgs[i].NeighborIndices[j] < 0) return false;
                int indNbr = _trgs[i].NeighborIndices[j];
                int pos1 = j;
                int pos2 = (j + 1) % 3;
                int i1 = _trgs[i].VertexIndices[pos1];
                int i2 = _trgs[i].VertexIndices[pos2];
                int posInd = _trgs[indNbr].FindEdgeIndex(i1, i2);
                if (i != _trgs[indNbr].NeighborIndices[posInd])
                    return false;
            }

        return true;

    }



    /// <summary>
    /// Разделение на несвязанные мэши
    /// </summary>
    public List<FaceMesh> SplitIntoComponents()
    {
        int[] f; // массив признаков обработки треугольников (по индексу)
        Queue<int> notv; // еще не обработанные треугольники
        List<int> repIndToSt; // индексы треугольников текущей части
        int j;

        // Splits the mesh by a breadth-first flood fill over neighbor links: each pass collects
        // every face reachable from the first unvisited one, and the outer loop ends once every
        // face has been visited exactly once.
        List<FaceMesh> m_CustomMeshes = new List<FaceMesh>();
        f = new int[GetFaceCount()];
        for (int i = 0; i < GetFaceCount(); i++) { f[i] = -2; } // -2 .. не дошла очередь, -1 .. уже пройдены
        int passed = 0;
        int cnIndexes = 0;
        notv = new Queue<int>();

        repIndToSt = new List<int>();

        while (passed < GetFaceCount())
        {
            // Each part takes this mesh's color; its faces and vertices are filled only after its
            // flood fill finishes.
            FaceMesh meshPart = new FaceMesh(0u, GetColor());
            if (passed == 0)
                notv.Enqueue(0);
            else
            {

                // After the first part, the next seed is the lowest-numbered face still marked -2.
                for (j = 0; j < GetFaceCount(); j++)
                {
                    if (f[j] == -2)
                    {
                        notv.Clear();
                        notv.Enqueue(j);
                        break;
                    }
                }

            }

            while (notv.Count > 0)
            {
                int pos = notv.Dequeue();
                int i;


                for (i = 0; i < 3; i++)
                    if (GetFaces()[pos].NeighborIndices[i] != -1)
                    {
                        int npos = GetFaces()[pos].NeighborIndices[i];
                        // A face is queued only while unvisited and not already waiting, so no
                        // face is collected twice even if several neighbors reach it.
                        if (f[npos] == -2 && !notv.Contains(npos))
                            notv.Enqueue(npos);

                    }


                repIndToSt.Add(pos);
                f[pos] = -1;
                passed++;
                cnIndexes++;

            }

            // The part's face count equals the number of faces collected in this pass.
            meshPart.SetFaces(new Triangle2[cnIndexes]);
            meshPart.SetFaceCount(AppSettings.ToUnsigned(cnIndexes));
            meshPart.InitializeFaces();

            for (int g = 0; g < repIndToSt.Count; g++)
                meshPart.GetFaces()[g].Normal = TransformNormal(GetFaces()[repIndToSt[g]].Normal);

            Vector3[] trgsV = new Vector3[repIndToSt.Count * 3];
            for (int g = 0; g < repIndToSt.Count; g++)
                for (int r = 0; r < 3; r++)
                    trgsV[g * 3 + r] = TransformPoint(GetVertices()[GetFaces()[repIndToSt[g]].VertexIndices[r]]);

            // A null comparer means only exactly equal transformed positions merge here, unlike
            // the tolerance used in Build; neighbors are linked after welding, as everywhere else.
            meshPart.WeldVertices(trgsV, 30, 30, false, null);
            meshPart.AssignNeighbors(30, 30, false);

            meshPart.UpdateBuffers();

            m_CustomMeshes.Add(meshPart);
            // The counter and index list are cleared so the next part starts empty.
            cnIndexes = 0;
            repIndToSt.Clear();
        }

        return m_CustomMeshes;
    }

    /// <summary>
    /// Объединение мешей
    /// </summary>
    public static FaceMesh MergeMeshes(List<Mesh> _customMeshes, SKColor? _color)
    {
        // A missing color falls back to gray.
        if (!_color.HasValue)
            _color = SKColors.Gray;

        // All faces of all input meshes go into one array, and each face's three transformed
        // corners are copied into a flat array in face order.
        FaceMesh sm = new FaceMesh(AppSettings.ToUnsigned(_customMeshes.Sum(a => a.GetFaces().Length)), _color.Value);
        sm.SetFaces(new Triangle2[_customMeshes.Sum(a => a.GetFaces().Length)]);

        sm.InitializeFaces();

        Vector3[] v = new Vector3[(_customMeshes.Sum(a => a.GetFaces().Length)) * 3];
        int n = 0;
        foreach (var m in _customMeshes)
        {
            for (int i = 0; i < m.GetFaces().Length; i++)
            {
                sm.GetFaces()[n].Normal = m.TransformNormal(i);

                for (int j = 0; j < 3; j++)
                {
                    int jj = j;
                    // Positions are taken after each mesh's transform, so meshes placed to touch
                    // share exact positions that the weld below merges, letting AssignNeighbors
                    // link faces across the former mesh borders.
                    v[n * 3 + j] = (m.TransformPoint(m.GetFaceVertex(i, jj)));
                }

                n++;
            }
        }

        // Welding with exact equality and then linking runs with progress reports on.
        sm.WeldVertices(v, 30, 30, true, null);
        sm.AssignNeighbors(60, 35, true);

        sm.UpdateBuffers();

        return sm;
    }

    /// <summary>
    /// Слияние мешей с сохранением их структуры
    /// </summary>
    public static FaceMesh MergeMeshesWithFaces(List<Mesh> _customMeshes, SKColor? _color)
    {
        // Unlike MergeMeshes, this keeps each mesh's own vertices and face links and only offsets
        // them; nothing is welded, so separate meshes stay unconnected.
        if (!_color.HasValue)
            _color = SKColors.Gray;

        FaceMesh sm = new FaceMesh(AppSettings.ToUnsigned(_customMeshes.Sum(a => a.GetFaceCount())), _color.Value);

        // The vertex array holds every vertex of every input mesh, in input order.
        sm.SetVertices(new Vector3[_customMeshes.Sum(a => a.GetVertices().Length)]);
        sm.SetFaces(new Triangle2[_customMeshes.Sum(a => a.GetFaces().Length)]);


        sm.InitializeFaces();
        int i = 0;
        int iv = 0;
        int ip = 0;
        foreach (var m in _customMeshes)
        {
            for (i = 0; i < m.GetFaces().Length; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    int jj = j;
                    // Vertex indices are shifted by iv, the vertex count of earlier meshes, and
                    // neighbor indices by ip, their face count. Example: after a first mesh of 4
                    // vertices and 2 faces, the second mesh's vertex 1 becomes 5 and its face 0
                    // becomes 2.
                    sm.GetFaces()[ip + i].VertexIndices[j] = iv + m.GetFaces()[i].VertexIndices[jj];
                    sm.GetFaces()[ip + i].NeighborIndices[j] = ip + m.GetFaces()[i].NeighborIndices[jj];
                }
            }

            for (i = 0; i < m.GetVertices().Length; i++)
                sm.GetVertices()[iv + i] = m.TransformPoint(m.GetVertices()[i]);

            iv += m.GetVertices().Length;
            ip += m.GetFaces().Length;
        }

        // Topology is rebuilt from the combined arrays after every mesh has been copied.
        sm.RebuildTopology();
        sm.UpdateBuffers();

        return sm;
    }

    /// <summary>
    /// Сборка замкнутых контуров из граничных рёбер
    /// </summary>
    public void BuildEdgeLoops()
    {
        // Both hole lists are recreated first, so they are empty rather than stale when there are
        // too few boundary edges.
        planarHoles = new List<List<IndexPair>>();
        nonPlanarHoles = new List<List<IndexPair>>();

        if (boundaryEdges == null) return;
        if (boundaryEdges.Count < 2) return;

        IndexPair t;

        List<List<IndexPair>> nespb = new List<List<IndexPair>>();

        List<IndexPair> ccur = new List<IndexPair>();
        // Works on a copy, so removing chained edges leaves boundaryEdges itself intact.
        List<IndexPair> remainingEdges = boundaryEdges.ToList();



        // Each pass starts from the first remaining edge and appends any edge whose start equals
        // the current end; if the chain returns to the first edge's start it becomes a loop, and
        // if it runs out the partial chain is dropped, its edges already used up. A single
        // leftover edge ends the loop.
        while (remainingEdges.Count > 1)
        {
            IndexPair cur = remainingEdges[0];
            IndexPair tail = remainingEdges[0];

            remainingEdges.Remove(tail);

            ccur.Add(tail);

            bool found = false;

            while (!found)
            {
                IndexPair? next = remainingEdges.Where(e => e.Start == tail.End).Cast<IndexPair?>().FirstOrDefault();

                if (next != null)
                {
                    t = next.Value;
                    remainingEdges.Remove(t);

                    IndexPair newEdge = new IndexPair(t.Start, t.End, t.Tag);

                    if (t.End == tail.End)
                        newEdge = new IndexPair(t.End, t.Start, t.Tag);

                    ccur.Add(newEdge);

                    // The loop closes when the newest edge ends where the first edge started.
                    if (newEdge.End == cur.Start)
                    {
                        nespb.Add(ccur);
                        ccur = new List<IndexPair>();
                        found = true;
                    }

                    tail = newEdge;
                }
                else
                {
                    found = true;
                    ccur = new List<IndexPair>();
                }
            }
        }


        foreach (List<IndexPair> list in nespb)
        {
            bool r = true;
            // Loops of fewer than three edges are dropped and appear in neither hole list.
            if (list.Count >= 3)
            {
                IndexPair a1 = list[0];
                var p1 = a1.Subtract(GetVertices());
                a1 = list[1];
                // d is the cross product of the first two edge vectors; a loop counts as planar
                // only if no edge vector has a dot product with d above 0.01.
                var d = Vector3.Cross(p1, a1.Subtract(GetVertices()));

                foreach (var t1 in list)
                    if (Vector3.Dot(t1.Subtract(GetVertices()), d) > 0.01f)
                    {
                        r = false;
                        break;
                    }

                // The first face holding the loop's first edge decides the direction: if it holds
                // the edge as given, the loop is kept, and if it holds it reversed, every edge is
                // swapped in place, leaving the edge order unchanged.
                var tb = list[0];
                foreach (var trr in GetFaces())
                    if (trr.HasDirectedEdge(tb.Start, tb.End)) break;
                    else
                        if (trr.HasReverseEdge(tb.Start, tb.End))
                    {
                        for (int q = 0; q < list.Count; q++)
                        {
                            var bb = list[q];
                            bb.Swap();
                            list[q] = bb;
                        }
                        break;
                    }


                if (r)
                    planarHoles.Add(list);
                else
                    nonPlanarHoles.Add(list);
            }
        }
    }

    /// <summary>
    /// Returns new lists holding the loop edges, non-planar loops first and then planar ones, so
    /// callers can change them without touching the stored holes; one of the loop-building methods
    /// must have run first, since both hole lists are iterated.
    /// </summary>
    public List<List<IndexPair>> GetEdgeLoops()
    {
        var ret = new List<List<IndexPair>>();
        List<IndexPair> nl;

        foreach (var b in nonPlanarHoles)
        {
            nl = new List<IndexPair>();

            foreach (var n in b)
                nl.Add(n);

            ret.Add(nl);
        }

        foreach (var b in planarHoles)
        {
            nl = new List<IndexPair>();

            foreach (var n in b)
                nl.Add(n);

            ret.Add(nl);
        }

        return ret;
    }

    /// <summary>
    /// Сборка контуров граничных рёбер с учётом общих вершин
    /// </summary>
    public void BuildEdgeLoopsByVertex()
    {
        // Works like BuildEdgeLoops but also tracks vertices where more than one boundary edge
        // starts, so loops that touch themselves at a vertex can be split into separate loops.
        planarHoles = new List<List<IndexPair>>();
        nonPlanarHoles = new List<List<IndexPair>>();

        if (boundaryEdges == null) return;
        if (boundaryEdges.Count < 2) return;

        HashSet<int> commonEdges = new HashSet<int>();

        IndexPair t;

        List<List<IndexPair>> nespb = new List<List<IndexPair>>();

        List<IndexPair> ccur = new List<IndexPair>();
        List<IndexPair> remainingEdges = boundaryEdges.ToList();

        while (remainingEdges.Count > 1)
        {
            int startVertex = remainingEdges[0].Start;
            int endVertex = remainingEdges[0].End;


            ccur.Add(remainingEdges[0]);
            remainingEdges.RemoveAt(0);

            // The start vertex counts as shared when another remaining edge also starts there.
            if (remainingEdges.Count(e => e.Start == startVertex) > 0)
                commonEdges.Add(startVertex);

            bool found = false;

            while (!found)
            {
                // When several edges continue the chain, the current end vertex is marked as
                // shared and the first candidate is taken.
                var next = remainingEdges.Where(e => e.Start == endVertex).ToList();

                if (next.Count > 0)
                {
                    if (next.Count > 1)
                    {
                        commonEdges.Add(endVertex);
                    }


                    t = next[0];
                    remainingEdges.Remove(t);

                    ccur.Add(t);

                    // A closed chain through shared vertices goes to MergeLoopChains to be split;
                    // otherwise it is stored as one loop, and the shared-vertex set is cleared for
                    // the next loop.
                    if (t.End == startVertex)
                    {
                        if (commonEdges.Count > 0)
                            MergeLoopChains(ccur, commonEdges, nespb);
                        else
                            nespb.Add(ccur);

                        ccur = new List<IndexPair>();
                        commonEdges = new HashSet<int>();
                        found = true;
                    }
                    else
                        endVertex = t.End;

                }
                else
                {
                    found = true;
                    ccur = new List<IndexPair>();
                }
            }
        }

        foreach (List<IndexPair> list in nespb)
        {
            bool r = true;
            if (list.Count >= 3)
            {

                IndexPair a1 = list[0];
                var p1 = a1.Subtract(GetVertices());
                a1 = list[1];
                var d = Vector3.Cross(p1, a1.Subtract(GetVertices()));

                foreach (var t1 in list)
                    if (Vector3.Dot(t1.Subtract(GetVertices()), d) > 0.01f)
                    {
                        r = false;
                        break;
                    }



                var tb = list[0];
                // Same planarity test and direction check as in BuildEdgeLoops.
                foreach (var trr in GetFaces()) // определяем направление обхода
                    if (trr.HasDirectedEdge(tb.Start, tb.End)) break;
                    else
                        if (trr.HasReverseEdge(tb.Start, tb.End))
                    {
                        for (int q = 0; q < list.Count; q++)
                        {
                            var bb = list[q];
                            bb.Swap();
                            list[q] = bb;
                        }
                        break;
                    }


                if (r)
                    planarHoles.Add(list);
                else
                    nonPlanarHoles.Add(list);
            }
        }
    }

    /// <summary>
    /// Разбиение контура на цепочки по общим вершинам и их повторная сборка
    /// </summary>
    public void MergeLoopChains(List<IndexPair> t1, HashSet<int> common, List<List<IndexPair>> res)
    {
        List<List<IndexPair>> loops = new List<List<IndexPair>>();

        // The loop is cut into chains, each starting at an edge that leaves a shared vertex; the
        // first chain always starts at t1[0].
        List<IndexPair> list = new List<IndexPair>();

        foreach (IndexPair e in t1)
        {
            if (common.Contains(e.Start))
            {
                if (list.Count > 0)
                {
                    loops.Add(list);
                    list = new List<IndexPair>();
                }
            }

            list.Add(e);
        }
        if (list.Count > 0) loops.Add(list);

        int attempts = 0;
        // Caps rounds that change nothing at the cube of the chain count; each merge below also
        // removes one chain, so merges stop after at most as many steps as there were chains.
        int maxAttempts = loops.Count * loops.Count * loops.Count;  //  Предотвращает бесконечные циклы

        while (loops.Count > 0 && attempts < maxAttempts)
        {

            int idx = -1;


            // Any chain whose first start equals its last end is already a closed loop and is
            // moved to res.
            for (int i = 0; i < loops.Count; i++)
                if (loops[i][0].Start == loops[i][loops[i].Count - 1].End)  // Если первый == последний (цикл)
                {
                    idx = i;
                    break;
                }

            if (idx != -1)
            {
                res.Add(loops[idx]);
                loops.RemoveAt(idx);
                continue;
            }

            int mergeIdx = -1;

            // Next, a chain followed by exactly one other chain is joined to it. Example: t1 =
            // 1→5, 5→6, 6→5, 5→1 with shared vertex 5 gives chains [1→5], [5→6, 6→5], [5→1]; the
            // middle one is closed and emitted, then [1→5] is joined with [5→1] into a second
            // loop.
            for (int i = 0; i < loops.Count; i++)
                if (loops.Count(c => c[0].Start == loops[i][loops[i].Count - 1].End) == 1)
                {
                    mergeIdx = i;
                    break;
                }


            if (mergeIdx > -1)
            {
                var f = loops[mergeIdx];          //запоминание цепи
                var toMerge = loops.Where(c => c[0].Start == f[f.Count - 1].End).ToList();     //цепи, продолжающие записанную
                if (toMerge.Count == 1)                //слияние
                {
                    f.AddRange(toMerge[0]);
                    loops.Remove(toMerge[0]);
                    continue;
                }
            }

            int kdIdx = -1;

            // When a chain's end is followed by several chains, the first of them is appended; if
            // nothing can be closed or joined, the method stops and leaves the remaining chains
            // out of res.
            for (int i = 0; i < loops.Count; i++)
                if (loops.Count(c => c[0].Start == loops[i][loops[i].Count - 1].End) > 1)
                {
                    kdIdx = i;
                    break;
                }


            if (kdIdx > -1)
            {
                var h = loops[kdIdx];                     //то же самое, что и выше, для цепи с несколькими продолжениями
                var toSplit = loops.Where(c => c[0].Start == h[h.Count - 1].End).ToList();
                if (toSplit.Count > 1)
                {
                    h.AddRange(toSplit[0]);
                    loops.Remove(toSplit[0]);
                }
                else
                    attempts++; //  Если нет возможных изменений — увеличиваем счётчик
            }
            else break;//  Если нет возможных изменений — выходим
        }
    }
    public void FlagSharpEdges()
    {
        // Collects face indices in two passes; the set is recreated on each call.
        flippedFaces = new HashSet<int>();
        int i, j, t, trig1, sx, ex;
        int lS = 0, lE = 0;
        double d;

        for (j = 0; j < GetFaces().Length; j++)
        {
            // A face is flagged when its stored normal is more than 90 degrees from the normal
            // recomputed from its vertices, meaning the two point to opposite sides.
            d = MathUtil.ArcCosineClamped(Vector3.Dot(GetFaces()[j].ComputeNormal(GetVertices()), GetFaces()[j].Normal));
            if (d > Math.PI / 2)
            {
                flippedFaces.Add(j);
            }
        }



        for (i = 0; i < GetFaces().Length; i++)
        {
            for (j = 0; j < 3; j++)
                if (GetFaces()[i].NeighborIndices[j] != -1)
                {
                    trig1 = GetFaces()[i].NeighborIndices[j];
                    //из треугольника
                    sx = GetFaces()[i].VertexIndices[j];
                    // The edge runs from corner j to the next corner, wrapping corner 2 back to
                    // corner 0.
                    if (j == 2)
                        ex = GetFaces()[i].VertexIndices[0];
                    else
                        ex = GetFaces()[i].VertexIndices[j + 1];

                    lS = -1;
                    lE = -1;

                    // lS and lE are the neighbor's positions of this edge's end and start vertex;
                    // consistent winding means the neighbor walks the edge backwards, so lS is
                    // immediately followed by lE.
                    for (t = 0; t < 3; t++)
                    {
                        if (GetFaces()[trig1].VertexIndices[t] == ex)
                            lS = t;

                        if (GetFaces()[trig1].VertexIndices[t] == sx)
                            lE = t;
                    }

                    // Example: edge 4→7 with neighbor vertices [7,4,9] gives lS = 0, lE = 1, which
                    // is consistent; neighbor [4,7,9] gives lS = 1, lE = 0 and is flagged, as is a
                    // neighbor that lacks one of the vertices and leaves -1. With mutual links
                    // both faces of such a pair end up flagged.
                    if (!(lS == 0 && lE == 1
                      || lS == 1 && lE == 2
                      || lS == 2 && lE == 0))
                    {
                        //у соседа общее ребро обходится в том же направлении
                        flippedFaces.Add(trig1);
                    }

                }
        }
    }

    /// <summary>
    /// Самопересечения через разбиение пространства на ячейки
    /// </summary>
    public void FindNearbyPairs()
    {
        // Both result lists are recreated on every call.
        intersectingPairs = new List<PairIndex>();
        intersectionLines = new List<ArrowLine>();


        int i1, i2, i, t1, t2, x, y, z, edi;

        Tuple<bool, ArrowLine?> t;

        // Below 1500 faces every unordered pair is tested directly; i2 starts at i1 and equal
        // indices are skipped, so each pair is tested once.
        if (GetFaces().Length < 1500)
        {
            for (i1 = 0; i1 < GetFaces().Length; i1++)
                for (i2 = i1; i2 < GetFaces().Length; i2++)
                    if (i1 != i2)
                    {
                        // Item1 true means the pair intersects; Item2, when present, is the
                        // intersection segment added to intersectionLines.
                        t = GeometryIntersection.IntersectTriangleSegments(GetVertices(), GetFaces()[i1], GetFaces()[i2], i1, i2);

                        if (t != null)
                            if (t.Item1)
                            {
                                intersectingPairs.Add(new PairIndex(i1, i2));
                                if (t.Item2 != null)
                                {
                                    var p = intersectionLines;
                                    var ip = t.Item2;

                                    p.Add(ip.Value);
                                }
                            }
                    }

            return;
        }


        // Larger meshes use a grid of per = 200 cells on each axis over the bounding box,
        // 200×200×200 = 8,000,000 cells, each with its own list; only faces that share a cell are
        // tested against each other.
        var size = GetBounds().GetSize();
        int per = 200;
        //количество ячеек по каждой оси

        float xv1 = size.X / per;
        float yv1 = size.Y / per;
        float zv1 = size.Z / per;

        var mn = GetBounds().GetMin();



        List<int>[,,] vox = new List<int>[per, per, per]; //для каждой ячейки хранится лист индексов треугольников

        for (i = 0; i < per; i++)
            for (i1 = 0; i1 < per; i1++)
                for (i2 = 0; i2 < per; i2++)
                    vox[i, i1, i2] = new List<int>();


        //раскладываем треугольники по ячейкам их вершин
        for (t1 = 0; t1 < GetFaces().Length; t1++)
        {
            for (t2 = 0; t2 < 3; t2++)
            {
                // A face is registered only in the cells holding its three vertices, not every
                // cell it crosses. Example: X size 10 gives a cell width of 0.05, so a vertex at
                // the maximum X maps to 200 and is clamped to 199.
                Vector3 p = GetVertices()[GetFaces()[t1].VertexIndices[t2]];
                x = (int)((p.X - mn.X) / xv1);
                y = (int)((p.Y - mn.Y) / yv1);
                z = (int)((p.Z - mn.Z) / zv1);

                //не уходим за границы
                if (x >= per) x = per - 1;
                if (x < 0) x = 0;
                if (y >= per) y = per - 1;
                if (y < 0) y = 0;
                if (z >= per) z = per - 1;
                if (z < 0) z = 0;

                // A face with two corners in one cell is listed there only once.
                if (!vox[x, y, z].Contains(t1))
                {
                    vox[x, y, z].Add(t1);
                }
            }
        }

        //достаем треугольники из одной ячейки и смотрим пересечения с треугольниками в ней же
        List<PairIndex>[] pairsByCell = new List<PairIndex>[per];
        // Each X slice of the grid gets its own result lists, so parallel workers never write to
        // the same list.
        List<ArrowLine>[] contactsByCell = new List<ArrowLine>[per];

        for (edi = 0; edi < per; edi++)
        {
            contactsByCell[edi] = new List<ArrowLine>();
            pairsByCell[edi] = new List<PairIndex>();
        }

        // Slices are processed in parallel and merged afterwards in slice order, so the result
        // order does not depend on thread timing; a pair that shares several cells is tested and
        // recorded once per cell.
        System.Threading.Tasks.Parallel.For(0, per, res);


        for (edi = 0; edi < per; edi++)
        {
            intersectingPairs.AddRange(pairsByCell[edi]);
            intersectionLines.AddRange(contactsByCell[edi]);
        }

        // Handles one X slice: it tests every unordered pair of faces within each cell of that
        // slice and writes only to that slice's lists, while reading the shared vertex, face and
        // grid data.
        void res(int a)
        {
            for (int b = 0; b < per; b++)
                for (int c = 0; c < per; c++)
                    for (int l1 = 0; l1 < vox[a, b, c].Count; l1++)
                        for (int l2 = l1; l2 < vox[a, b, c].Count; l2++)
                            if (l1 != l2)
                            {
                                //сравнение
                                int v11 = vox[a, b, c][l1];
                                int v21 = vox[a, b, c][l2];

                                var tu = GeometryIntersection.IntersectTriangleSegments(GetVertices(), GetFaces()[v11], GetFaces()[v21], v11, v21);

                                if (tu != null)
                                    if (tu.Item1)
                                    {
                                        pairsByCell[a].Add(new PairIndex(v11, v21));
                                        if (tu.Item2 != null)
                                            contactsByCell[a].Add(tu.Item2.Value);
                                    }
                            }
        }
    }
}
