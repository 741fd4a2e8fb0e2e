/*
 * Collects triangles into a growable flat vertex array, three slots per triangle, and a
 * per-triangle array of centers, and mirrors both into two GPU buffers that Draw renders. A set of
 * BuildKey strings lets callers skip triangles already present. Every add or remove rebuilds both
 * arrays from the triangle list in updateBuffers and then calls Finish. Pick ids come from a block
 * reserved at construction and reserved again whenever the arrays grow, so a picked id maps back
 * to a list position by subtracting _startElementIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class MeshBuilder : MeshBase
{
    /// <summary>
    /// Holds three consecutive slots per triangle (A, B, C). Only the first Capacity slots are
    /// drawn; later slots may hold leftover data.
    /// </summary>
    private Vector3[] verticesGL3;
    /// <summary>
    /// Holds one center per triangle, uploaded as the second vertex attribute.
    /// </summary>
    private Vector3[] normalsGL3;
    private List<Triangle> vertices = new List<Triangle>();
    /// <summary>
    /// Holds the BuildKey strings of listed triangles for duplicate checks; equal keys collapse to
    /// one entry, so its size is not the triangle count.
    /// </summary>
    private HashSet<string> _uniqueVertices = new HashSet<string>();
    private uint _startElementIndex = 0;
    /// <summary>
    /// Scales each triangle's center into an offset added to its vertices; zero leaves them in
    /// place.
    /// </summary>
    private float _offsetBaseVertex = 0;

    public MeshBuilder(int numOfVertices, float offsetBaseVertex, string milestone)
      : base(milestone)
    {
        // The first argument counts triangles: 100 gives 300 vertex slots and 100 center slots,
        // and reserves 100 pick ids.
        TargetIndex = numOfVertices * 3;
        verticesGL3 = new Vector3[TargetIndex];
        normalsGL3 = new Vector3[numOfVertices];
        vertices = new List<Triangle>(numOfVertices);
        _uniqueVertices = new HashSet<string>();
        _startElementIndex = AppSettings.ReserveNextId(numOfVertices);
        _offsetBaseVertex = offsetBaseVertex;
    }
    public int GetTriangleCount()
    {
        return vertices.Count;
    }
    public List<Triangle> GetTriangles()
    {
        return vertices;
    }
    public void Reset()
    {
        // Only clears; no upload follows, so the GPU buffers keep their old contents until the
        // next add or remove.
        Capacity = 0;
        for (int i = 0; i < verticesGL3.Length; i++)
        {
            verticesGL3[i] = Vector3.Zero2;
        }
        for (int i = 0; i < normalsGL3.Length; i++)
        {
            normalsGL3[i] = Vector3.Zero2;
        }
        vertices.Clear();
        _uniqueVertices.Clear();
    }
    public void AddTriangle(Triangle vertice)
    {
        // Makes room for three slots. The direct writes below are then overwritten by
        // updateBuffers, which lays every triangle out again with the offset applied.
        AllocateVertices(1);
        verticesGL3[Capacity] = vertice.GetVertexA2();
        ++Capacity;
        verticesGL3[Capacity] = vertice.GetVertexB2();
        ++Capacity;
        verticesGL3[Capacity] = vertice.GetVertexC();
        ++Capacity;
        // The key is added without a duplicate check; AddIfAbsent, and AddTriangles with
        // checkAlreadyPresent, filter first.
        vertices.Add(vertice);
        _uniqueVertices.Add(vertice.BuildKey());
        updateBuffers();
    }
    public void AddTriangle(Vector3 vertexA, Vector3 vertexB, Vector3 vertexC)
    {
        Triangle triangle = new Triangle();
        triangle.SetVertexA2(vertexA);
        triangle.SetVertexB2(vertexB);
        triangle.SetVertexC2(vertexC);
        triangle.RecomputeCenter();
        AddTriangle(triangle);
    }
    public bool ContainsTriangle(Triangle vertice)
    {
        return _uniqueVertices.Contains(vertice.BuildKey());
    }
    public bool ContainsKey(int index, Guid id)
    {
        // Looks for a key made of the guid's text, a separator string read from resources, and the
        // index; it matches only keys stored in that same shape.
        return _uniqueVertices.Contains(id.ToString() + ResourceStrings.GetString(1582508459) + index.ToString());
    }
    public void AddIfAbsent(Triangle vertice)
    {
        if (!_uniqueVertices.Contains(vertice.BuildKey()))
        {
            AddTriangle(vertice);
        }
    }
    public void AddTriangles(List<Triangle> vertices0, bool checkAlreadyPresent)
    {
        // Filtering checks only keys already stored, not duplicates inside the incoming list. If
        // nothing is new, the method returns before any upload.
        if (checkAlreadyPresent)
        {
            List<Triangle> verticesToAdd = new List<Triangle>();
            foreach (Triangle vertice in vertices0)
            {
                if (!_uniqueVertices.Contains(vertice.BuildKey()))
                {
                    verticesToAdd.Add(vertice);
                }
            }
            if (verticesToAdd.Count == 0)
            {
                return;
            }
            vertices0 = verticesToAdd;
        }
        AllocateVertices(vertices0.Count);
        foreach (Triangle vertice in vertices0)
        {
            verticesGL3[Capacity] = vertice.GetVertexA2();
            ++Capacity;
            verticesGL3[Capacity] = vertice.GetVertexB2();
            ++Capacity;
            verticesGL3[Capacity] = vertice.GetVertexC();
            ++Capacity;
        }
        vertices.AddRange(vertices0);
        foreach (Triangle vertice1 in vertices0)
        {
            _uniqueVertices.Add(vertice1.BuildKey());
        }
        updateBuffers();
    }
    public void RemoveTriangle(Triangle vertice)
    {
        // List.Remove drops only the first element equal to the argument, while the key leaves the
        // set outright.
        vertices.Remove(vertice);
        _uniqueVertices.Remove(vertice.BuildKey());
        updateBuffers();
    }
    public void RemoveTriangles(List<Triangle> vertices0)
    {
        // Matching is by BuildKey, so every listed triangle whose key equals one of the given keys
        // is dropped, not just the same instances.
        HashSet<string> hashSet = vertices0.Select(v => v.BuildKey()).ToHashSet();
        List<Triangle> newVertices = new List<Triangle>();
        foreach (Triangle vertice in vertices)
        {
            if (hashSet.Contains(vertice.BuildKey()))
            {
                _uniqueVertices.Remove(vertice.BuildKey());
            }
            else
            {
                newVertices.Add(vertice);
            }
        }
        vertices = newVertices;
        updateBuffers();
    }
    public bool TryRemoveTriangle(Triangle vertice)
    {
        // Matches on index and unique id rather than on the instance, so a different object with
        // the same pair still removes the stored one. The key removed is the argument's.
        Triangle vertice1 = vertices.FirstOrDefault(t => t.GetIndex().Equals(vertice.GetIndex()) && t.GetUniqueId() == vertice.GetUniqueId());
        if (vertice1 != null)
        {
            vertices.Remove(vertice1);
            _uniqueVertices.Remove(vertice.BuildKey());
            updateBuffers();
            return true;
        }
        return false;
    }
    public List<Triangle> GetTrianglesByIndex(List<uint> list0, List<Triangle> result0)
    {
        List<Triangle> result = new List<Triangle>();
        foreach (uint index1 in list0)
        {
            Triangle vertice = GetTriangle(index1, result0);
            if (vertice == null)
            {
                continue;
            }
            result.Add(vertice);
        }

        return result;
    }
    public Triangle GetTriangle(uint index, List<Triangle> result0)
    {
        // The uint subtraction wraps for ids below the start, and the int cast turns that back
        // negative: with start 500, id 503 gives position 3 and id 499 gives -1, hence null.
        int num = (int)(index - _startElementIndex);
        if (num < 0 || num >= vertices.Count)
        {
            return null;
        }
        // When result0 is given and long enough, the triangle at the same position there is
        // returned instead of this builder's own.
        if (result0 != null && num < result0.Count)
        {
            return result0[num];
        }
        return vertices[num];
    }
    // The names the view's callers use on its marks (AppHost.ajpy().pdd.HighlightBatch).
    public int amqv() => GetTriangleCount();
    // GetTriangleCount and Draw under the names the pick-buffer refresh uses on the view's Supports.
    public int Count() => GetTriangleCount();
    public void Render(Matrix4 transform, Vector4 color) => Draw(transform, color);
    public List<Triangle> amqw() => GetTriangles();
    public void amqy(List<Triangle> triangles, bool checkAlreadyPresent) => AddTriangles(triangles, checkAlreadyPresent);
    public void SetTriangles(List<Triangle> triangles, bool checkAlreadyPresent) => AddTriangles(triangles, checkAlreadyPresent);
    public bool HasTriangleWithId(Guid id)
    {
        return vertices.Count(t => t.GetUniqueId() == id) > 0;
    }
    private void updateBuffers()
    {
        Vector3 offset = Vector3.Zero2;
        for (int index = 0; index < vertices.Count; ++index)
        {
            normalsGL3[index] = vertices[index].GetCenter();
            // Example: a center of (1,0,0) with an offset of 0.5 moves all three vertices by
            // (0.5,0,0).
            offset = normalsGL3[index] * _offsetBaseVertex;
            verticesGL3[index * 3] = vertices[index].GetVertexA2() + offset;
            verticesGL3[index * 3 + 1] = vertices[index].GetVertexB2() + offset;
            verticesGL3[index * 3 + 2] = vertices[index].GetVertexC() + offset;
            normalsGL3[index] = vertices[index].GetCenter();
        }
        // Slots past 3 × count keep whatever they held; Capacity alone limits what Draw sends.
        Capacity = 3 * vertices.Count;
        Finish();
    }
    private void AllocateVertices(int numVertices)
    {
        int num = numVertices * 3 + Capacity;
        if (num <= verticesGL3.Length)
        {
            return;
        }
        // Adds 9000 spare slots (3000 triangles) so that later adds don't each reallocate. With 30
        // slots in use, adding 2 triangles needs 36 and grows the arrays to 9036 vertex slots and
        // 3012 center slots.
        num += 9000;
        TargetIndex = num;
        int numOfVerticesOld = Capacity;
        Vector3[] arr0 = new Vector3[TargetIndex];
        Vector3[] normalsTemp = new Vector3[TargetIndex / 3];
        // A new pick-id block is reserved for the larger size, so ids handed out before the growth
        // no longer map to triangles.
        _startElementIndex = AppSettings.ReserveNextId(TargetIndex / 3);
        Array.Copy(verticesGL3, arr0, verticesGL3.Length);
        Array.Copy(normalsGL3, normalsTemp, normalsGL3.Length);
        normalsGL3 = normalsTemp;
        verticesGL3 = arr0;
        Capacity = numOfVerticesOld;
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582471061));
        Finish();
    }
    /// <summary>
    /// Creates the vertex array and two buffers, and uploads the full vertex array to attribute 0
    /// and the centers to attribute 1, each three floats with a one-Vector3 stride. It then unbinds
    /// the vertex array and the buffer.
    /// </summary>
    public override void Begin()
    {
        AppHost.GetDrawSink().QueryCount(1, out _vertexArrayObjectGL);
        AppHost.GetDrawSink().BindVertexArray(_vertexArrayObjectGL);
        _vertexBufferGL = AppHost.GetDrawSink().GetErrorCode();
        _normalBufferGL = AppHost.GetDrawSink().GetErrorCode();
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, _vertexBufferGL);
        AppHost.GetDrawSink().UploadBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(verticesGL3.Length * Vector3.SizeInBytes), verticesGL3, BufferUsage.DynamicDraw);
        AppHost.GetDrawSink().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetDrawSink().DrawElements(0);
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, _normalBufferGL);
        AppHost.GetDrawSink().UploadBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(normalsGL3.Length * Vector3.SizeInBytes), normalsGL3, BufferUsage.DynamicDraw);
        AppHost.GetDrawSink().SetUniformArray(1, 3, ArrayUniform.Float, true, Vector3.SizeInBytes, 0);
        AppHost.GetDrawSink().DrawElements(1);
        AppHost.GetDrawSink().BindVertexArray(0);
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void Refresh()
    {
        // Re-uploads both whole arrays at full length, unused slots included, into the handles
        // Begin created.
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, _vertexBufferGL);
        AppHost.GetDrawSink().UploadBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(verticesGL3.Length * Vector3.SizeInBytes), verticesGL3, BufferUsage.DynamicDraw);
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, _normalBufferGL);
        AppHost.GetDrawSink().UploadBufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(normalsGL3.Length * Vector3.SizeInBytes), normalsGL3, BufferUsage.DynamicDraw);
        AppHost.GetDrawSink().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    public void Draw(Matrix4 co0, Vector4 linetype)
    {
        if (!UpdateIfNeeded())
        {
            return;
        }
        if (AppSettings.IsDrainEnabled)
        {
            // In pick mode the block's first id is the base, so a picked triangle's id maps back
            // through GetTriangle.
            Graphics2.GetDrawContext().BeginPick(co0, PickKind.Triangles, _startElementIndex, true);
        }
        else
        {
            Graphics2.GetColorShader().Apply(co0, linetype, false);
        }
        AppHost.GetDrawSink().BindVertexArray(_vertexArrayObjectGL);
        AppHost.GetDrawSink().DrawArrays(DrawCall.Triangles, 0, Capacity);
        // In edges style, outside a pick pass, the same triangles are drawn again as black lines
        // with polygon offset, and fill mode is then restored.
        if (AppSettings.RenderStyle == ViewStyle.Edges && !AppHost.IsPickPass)
        {
            Graphics2.GetColorShader().Apply(co0, new Vector4(0f, 0f, 0f, 1f), false);
            AppHost.GetDrawSink().UnbindBuffer(BufferBinding.PolygonOffsetLine);
            AppHost.GetDrawSink().SetDepthRange(0f, -1f);
            AppHost.GetDrawSink().SetSampler(SamplerState.FrontAndBack, SamplerDesc.Line);
            AppHost.GetDrawSink().DrawArrays(DrawCall.Triangles, 0, Capacity);
            AppHost.GetDrawSink().SetSampler(SamplerState.FrontAndBack, SamplerDesc.Fill);
            AppHost.GetDrawSink().BindBuffer(BufferBinding.PolygonOffsetLine);
        }
        AppHost.GetDrawSink().BindVertexArray(0);
        if (AppSettings.IsDrainEnabled)
        {
            Graphics2.GetDrawContext().End();
        }
        else
        {
            Graphics2.GetColorShader().End();
        }
    }
}
