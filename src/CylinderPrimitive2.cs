/*
 * Builds, measures and reshapes a cylinder mesh model, and offers static helpers that write
 * cylinders into arrays the caller provides. Each instance builds an indexed mesh in unit space
 * with its axis along Z from 0 to 1 and its true radii, then scales Z by the length, rotates Z
 * onto the start-to-end direction and translates to the start. The measuring and stretching
 * methods rely on that layout: bottom center at vertex 0 and top center at the middle index. The
 * static appenders share two process-wide caches: an indexed unit mesh, rebuilt when the vertex
 * count no longer matches MeshDetail, and a flat triangle list. Segment count is (MeshDetail+1)*8
 * throughout. An edge record, a grid of axis-parallel point pairs and an icon drawer follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using FCore;
using static FCore.io.FTypes;

/// <summary>
/// Mesh model for a cylinder whose end radii can differ, registered for the FCylinder file type; it
/// adds no serialized properties of its own.
/// </summary>
[FileType(FTypes.FCylinder)]
internal sealed class CylinderPrimitive2: MeshModel, ISerializableSettings
{
    /// <summary>
    /// Flag and arrays for the indexed unit cylinder cache, shared by every caller of the static
    /// append and count methods.
    /// </summary>
    public static bool UnitMeshBuilt = false;
    static Vector33[] UnitVertices;
    static Triangle2[] UnitTriangles;

    /// <summary>
    /// Cache for the flat triangle list used by AppendSegmentFaces; it is rebuilt only while this
    /// flag is false.
    /// </summary>
    public static bool SegmentMeshBuilt = false;
    public static Vector33[] SegmentVertices;
    public static Vector33[] SegmentNormals;

    public CylinderPrimitive2(SKColor color, Vector33 start, float startDiameter, Vector33 end, float endDiameter, bool reverse = false, bool option = false, float inset = 0.0f, bool option2 = false)
    : base(color)
    {
        // Equal endpoints would give a zero direction for the rotation, so the end is nudged by
        // 0.001 on each axis.
        if (start.Equals(end))
        {
            end += new Vector33(0.001f, 0.001f, 0.001f);
        }
        Vector33 origin = start;
        Vector33 target = end;
        // Non-positive diameters are raised to 0.001, so each radius is at least 0.0005.
        if (startDiameter <= 0.0f)
        {
            startDiameter = 0.001f;
        }
        if (endDiameter <= 0.0f)
        {
            endDiameter = 0.001f;
        }
        float length = Math.Max((target - origin).Length(), 0.001f);
        float startRadius = startDiameter / 2.0f;
        float endRadius = endDiameter / 2.0f;
        // The shared stopwatch is only started and stopped here, so it adds up mesh-building time
        // across all constructions.
        SupportGenerator.sharedStopwatch.Start();
        // The inset is divided by the length because unit Z is later scaled by the length. For
        // example, length 10 and inset 1 gives 0.1, so the rings end up 1 unit inside each end.
        this.BuildMesh(inset / length, startRadius, endRadius);
        SupportGenerator.sharedStopwatch.Stop();
        // Only Z is scaled, so the radii given to BuildMesh are already world radii.
        Matrix42 scale = Matrix42.CreateScale(1f,1f,length,Vector33.Zero);
        Matrix42 rotation = Matrix42.CreateRotation(Vector33.UnitZ,target-origin,Vector33.Zero);
        Matrix42 translation = Matrix42.CreateTranslation(origin.X,origin.Y,origin.Z);
        this.MultiplyTransform(scale);
        this.MultiplyTransform(rotation);
        this.MultiplyTransform(translation);
        this.SetBounds(new BoundingBox2(new Vector33(-0.5f,-0.5f,0.0f),new Vector33(0.5f,0.5f,1.0f)));
    }

    public short PropertyCount
    {
        get { return 0; }
    }
    /// <summary>
    /// Writes the base state unless a symmetry check is running, then the depth marker with zero
    /// own properties. Deserialize must read in the same order.
    /// </summary>
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Serialize(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }
    /// <summary>
    /// Mirrors Serialize: base state unless a symmetry check is running, then the depth marker.
    /// </summary>
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Deserialize(reader);
        }
        SerializationHelper.LoadDepth(reader);
    }

    public CylinderPrimitive2 Clone9()
    {
        CylinderPrimitive2 clone = (CylinderPrimitive2)(this.CloneCore());
        return clone;
    }

    /// <summary>
    /// Adds no copying of its own, since this type declares no instance fields.
    /// </summary>
    protected override MeshModel CloneCore()
    {
        CylinderPrimitive2 clone = (CylinderPrimitive2)(base.CloneCore());
        return clone;
    }

    /// <summary>
    /// Despite its name, this returns the world distance between the bottom center (vertex 0) and
    /// the top center (middle vertex), which is the axis length after any inset.
    /// </summary>
    public float RadialExtent()
    {
        return (TransformPoint(GetVertices()[0])-TransformPoint(GetVertices()[GetVertices().Length/2])).Length();
    }

    /// <summary>
    /// World distance from the bottom center to the first bottom ring vertex, which is the bottom
    /// radius.
    /// </summary>
    public float FirstSegmentLength()
    {
        return (TransformPoint(GetVertices()[1])-TransformPoint(GetVertices()[0])).Length();
    }

    /// <summary>
    /// World distance from the top center to the first top ring vertex, which is the top radius.
    /// </summary>
    public float SecondSegmentLength()
    {
        return (GetTransformedVertex(GetVertices().Length/2+1)-TransformPoint(GetVertices()[GetVertices().Length/2])).Length();
    }

    public Vector33 StartPoint()
    {
        return TransformPoint(GetVertices()[0]);
    }

    public Vector33 MidPoint()
    {
        return TransformPoint(GetVertices()[GetVertices().Length/2]);
    }

    /// <summary>
    /// Scales the bottom ring vertices (1 up to the middle) about vertex 0 so the bottom radius
    /// becomes the given length. For example, a current radius of 2 and a target of 3 gives factor
    /// 1.5. The factor comes from world distances but is applied in local space, which works
    /// because the transform does not scale X or Y.
    /// </summary>
    public void StretchFirstSegment(float length)
    {
        float factor = length/FirstSegmentLength();
        for (int i = 1; i < GetVertices().Length/2; i++)
        {
            GetVertices()[i] = GetVertices()[0] + factor*(GetVertices()[i] - GetVertices()[0]);
        }
        Process();
    }

    /// <summary>
    /// Scales the top ring vertices (middle+1 to the end) about the top center, the same way
    /// StretchFirstSegment does for the bottom.
    /// </summary>
    public void StretchSecondSegment(float length)
    {
        float factor = length/SecondSegmentLength();
        for (int i = GetVertices().Length/2+1; i < GetVertices().Length; i++)
        {
            GetVertices()[i] = GetVertices()[GetVertices().Length/2] + factor*(GetVertices()[i] - GetVertices()[GetVertices().Length/2]);
        }
        Process();
    }

    void BuildMesh(float inset, float bottomRadius, float topRadius)
    {
        // With MeshDetail 0 there are 8 segments, 18 vertices (2*8+2) and 32 triangles (4*8).
        int segments = ( SceneState.GetSettings().MeshDetail + 1 ) * 8;
        int i;
        float[,] positions;
        int[,] indices;
        int tri;
        int[,] faces;
        int v;
        Vector33 point;
        int src, corner, k;
        bool last;
        Vector33 bottomCenter, topCenter, direction;
        int vertexCount;
        int triangleCount = 4*segments;
        vertexCount = segments*2+2;
        positions = new float[segments*2+2,3];
        indices = new int[segments*4,3];
        // Vertex 0 is the bottom center, 1..s the bottom ring, s+1 the top center and s+2..2s+1
        // the top ring. Triangle blocks are bottom fan, top fan, then two side triangles per quad.
        // The last branches wrap segment s back to the first ring vertex.
        for (i = 1; i <= segments; i++)
        {
            last = false;
            if (i == segments)
            {
                last = true;
            }
            indices[i-1,0] = 0;
            indices[i-1,2] = i+1;
            indices[i-1,1] = i;
            if (last){
                indices[i-1,2] = 1;
            }
            indices[i-1+segments,0] = segments+1;
            indices[i-1+segments,2] = segments+1+i;
            indices[i-1+segments,1] = segments+2+i;

            if (last){
                // For i == s, segments+2+i would be 2s+2, past the last vertex, so it wraps to
                // s+2.
                indices[i-1+1*segments,1] = segments+2;
            }
            // First side triangle: bottom i, top i (index i+s+1), bottom i+1. For s=8 and i=3 this
            // is (3,12,4).
            indices[i-1+2*segments,0] = i;
            indices[i-1+2*segments,1] = i+(1+segments);
            indices[i-1+2*segments,2] = i+1;
            if (last){
                indices[i-1+2*segments,2] = 1;
            }
            // Second side triangle is derived from the first: bottom i+1, top i, top i+1. For s=8
            // and i=3 this is (4,12,13).
            indices[i-1+3*segments,0] = indices[i-1+2*segments,0]+1;
            indices[i-1+3*segments,1] = indices[i-1+2*segments,1];
            indices[i-1+3*segments,2] = indices[i-1+2*segments,2]+segments+1;
            if (last){
                indices[i-1+3*segments,0] = 1 ;
                indices[i-1+3*segments,2] = 2+segments;
            }
        }
        Vector33 axis = Vector33.UnitZ;
        bottomCenter = new Vector33(0.0f,0.0f,0.0f);
        topCenter = new Vector33(0.0f, 0.0f, 1.0f);
        Matrix42 rotation = Matrix42.CreateFromAxisAngle(axis, (float)(2.0*Math.PI/segments));
        direction = Vector33.UnitX;
        for (v = 0; v < vertexCount; v++)
        {
            if (v == 0)
            {
                positions[v,0] = bottomCenter.X;
                positions[v,1] = bottomCenter.Y;
                positions[v,2] = bottomCenter.Z;
            }
            else if (v == segments+1)
            {
                positions[v,0] = topCenter.X;
                positions[v,1] = topCenter.Y;
                positions[v,2] = topCenter.Z;
            }
            else
            {
                // The direction is rotated before each use, so bottom vertex v lies at v·2π/s and
                // vertex s returns to +X. The top center does not rotate it, so top vertex s+1+j
                // matches bottom vertex j; with s=8, vertex 10 is at 405°, the same as vertex 1 at
                // 45°.
                direction = Vector33.TransformPosition(direction,rotation);
                point = new Vector33(direction);
                if (v < segments+1)
                {
                    point = Vector33.Scale(point,bottomRadius);
                    point += bottomCenter;
                }
                else
                {
                    point = Vector33.Scale(point,topRadius);
                    point += topCenter;
                }
                positions[v, 0] = point.X;
                positions[v, 1] = point.Y;
                positions[v, 2] = point.Z;
            }
        }

        faces = indices;
        SetVertices(new Vector33[vertexCount]);
        SetTriangles(new Triangle2[triangleCount]);

        //Generate the triangle structures and ensure normals are calculated correctly
        this.ResetTriangleIndices();
        Vector33 p0, edge1, edge2, normal;
        int half;
        for (tri = 0; tri < this.GetTriangles().Length; tri++)
		{
			// Corners 1 and 2 are swapped while copying, which reverses the winding of faces. The
			// normal below uses cross(p2-p0, p1-p0), which matches the stored order. Each vertex
			// is written once per triangle that uses it, and every vertex belongs to some
			// triangle.
			for (corner = 0; corner < 3; corner++)
			{
                src = corner;
                if (corner == 1)
                {
                    src = 2;
                }
                if (corner == 2)
                {
                    src = 1;
                }
				this.GetTriangles()[tri].Vertices[corner] = faces[tri, src];
				this.GetVertices()[faces[tri, src]].X = positions[faces[tri, src], 0];
				this.GetVertices()[faces[tri, src]].Y = positions[faces[tri, src], 1];
				this.GetVertices()[faces[tri, src]].Z = positions[faces[tri, src], 2];
			}
			p0 = new Vector33(positions[faces[tri, 0], 0], positions[faces[tri, 0], 1] , positions[faces[tri, 0], 2]);
			Vector33 p2 = new Vector33(positions[faces[tri, 2], 0], positions[faces[tri, 2], 1], positions[faces[tri, 2], 2]);
			Vector33 p1 = new Vector33(positions[faces[tri, 1], 0], positions[faces[tri, 1], 1], positions[faces[tri, 1], 2]);
			edge1 = p2 - p0;
			edge2 = p1 - p0;
			normal = Vector33.Cross(edge1,edge2);
            normal.MakeUnitLength();
            this.GetTriangles()[tri].FaceNormal = normal;
		}

        // half is s+1, so the bottom center and ring move up by inset and the top center and ring
        // move down. Face normals were already taken from the positions before this shift.
        if (inset != 0f)
        {
            half = GetVertices().Length / 2;
            for (k = 0; k < GetVertices().Length; k++)
            {
                if (k < half)
                {
                    GetVertices()[k].Z += inset;
                }
                else
                {
                    GetVertices()[k].Z -= inset;
                }
            }
        }

        this.RelinkTriangles();
    }

    public override float ComputeVolume()
    {
        // The value is cached until VolumeDirty is set again. It stores 2πr²+2πrh, where r is the
        // mean of the two radii and h is the center distance. Radii 1 and 3 with h 5 give 28π,
        // about 87.96.
        if (VolumeDirty)
        {
            VolumeDirty = false;
            float radius = 0.5f * SecondSegmentLength() + 0.5f * FirstSegmentLength();
            SetVolume(2.0f*(float)Math.PI*radius*radius+2.0f*(float)Math.PI*radius* RadialExtent());
        }
        return GetVolume();
    }
    public override float ComputeSignedVolume()
    {
        if (SignedVolumeDirty)
        {
            // Stores πr²h with the same mean radius, so radii 1 and 3 with h 5 give 20π, about
            // 62.83.
            SignedVolumeDirty = false;
            float radius = 0.5f * SecondSegmentLength() + 0.5f * FirstSegmentLength();
            float height = RadialExtent();
            SetSignedVolume((float)Math.PI * radius * radius * height);
        }
        return GetSignedVolume();
    }



    /// <summary>
    /// Writes UnitVertexCount vertices at vertexIndex and UnitTriangleCount triangles at
    /// triangleIndex into the caller's arrays, then advances both refs. The arrays must be sized
    /// with the count methods at the same MeshDetail.
    /// </summary>
    public static void AppendCylinderFaces(Triangle2[] triangles, Vector33[] vertices, ref int vertexIndex, ref int triangleIndex, ref Vector33 start, float startRadius, float endRadius, ref Vector33 end)
    {
        int i, j;
        int segments = ( SceneState.GetSettings().MeshDetail + 1 ) * 8;
        int firstTriangle = triangleIndex;
        int firstVertex = vertexIndex;
        // The loop below splits rings using the current segments, so the cache must match them.
        EnsureUnitMesh(segments);
        float length;
        Vector33 axis = end - start;
        length = axis.Length();
        axis.MakeUnitLength();
        Vector33 up = Vector33.UnitZ;
        // Maps unit +Z onto the start-to-end direction, then moves the base to start. Z is filled
        // with the real length below instead of being scaled.
        Matrix42 transform = Matrix42.RotationBetween(ref up,ref axis,false)* Matrix42.CreateTranslation(start.X,start.Y,start.Z);
        // Bottom ring Z, all of the bottom center and the top center's X and Y are never assigned,
        // so they keep what the slot already held. Zeroed slots are needed for them to start on
        // the axis.
        for (i = 0; i < CylinderPrimitive2.UnitVertices.Length; i++)
        {
            if (i < segments)
            {
                vertices[vertexIndex].X = CylinderPrimitive2.UnitVertices[i].X * startRadius;
                vertices[vertexIndex].Y = CylinderPrimitive2.UnitVertices[i].Y * startRadius;
            }
            else if (i < segments * 2 && i >= segments)
            {
                vertices[vertexIndex].X = CylinderPrimitive2.UnitVertices[i].X * endRadius;
                vertices[vertexIndex].Y = CylinderPrimitive2.UnitVertices[i].Y * endRadius;
                vertices[vertexIndex].Z = length;
            }
            else if (i == CylinderPrimitive2.UnitVertices.Length - 1)
            {
                vertices[vertexIndex].Z = length;
            }
            Vector33.TransformPoint(ref vertices[vertexIndex],ref transform,out vertices[vertexIndex]);
            vertexIndex++;
        }
        for (j = 0; j < CylinderPrimitive2.UnitTriangles.Length; j++)
        {
            // Cached indices are local to the unit mesh, so they are offset by where this copy
            // starts in the shared arrays.
            triangles[triangleIndex].Vertices.I = CylinderPrimitive2.UnitTriangles[j].Vertices.I + firstVertex;
            triangles[triangleIndex].Vertices.J = CylinderPrimitive2.UnitTriangles[j].Vertices.J + firstVertex;
            triangles[triangleIndex].Vertices.K = CylinderPrimitive2.UnitTriangles[j].Vertices.K + firstVertex;
            // NeighborIds entries are shifted by firstTriangle in the same way that Vertices entries are
            // shifted by firstVertex.
            triangles[triangleIndex].NeighborIds.I = CylinderPrimitive2.UnitTriangles[j].NeighborIds.I + firstTriangle;
            triangles[triangleIndex].NeighborIds.J = CylinderPrimitive2.UnitTriangles[j].NeighborIds.J + firstTriangle;
            triangles[triangleIndex].NeighborIds.K = CylinderPrimitive2.UnitTriangles[j].NeighborIds.K + firstTriangle;
            // Normals come from the transformed vertices, so they point along the world
            // orientation.
            triangles[triangleIndex].FaceNormal = triangles[triangleIndex].ComputeNormal(vertices);
            triangleIndex++;
        }
    }

    /// <summary>
    /// Builds the cache for the current MeshDetail if needed, so the count matches what
    /// AppendCylinderFaces will write.
    /// </summary>
    public static int UnitTriangleCount()
    {
        EnsureUnitMesh( ( SceneState.GetSettings().MeshDetail + 1 ) * 8);

        if (CylinderPrimitive2.UnitTriangles != null)
        {
            return CylinderPrimitive2.UnitTriangles.Length;
        }
        return 0;
    }

    public static int UnitVertexCount()
    {
        EnsureUnitMesh( ( SceneState.GetSettings().MeshDetail + 1 ) * 8);

        if (CylinderPrimitive2.UnitVertices != null)
        {
            return CylinderPrimitive2.UnitVertices.Length;
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the cache whenever its vertex count no longer matches the given segments.
    /// </summary>
    private static void EnsureUnitMesh(int segments)
    {
        // The || order matters: when the flag is false, UnitVertices may be null and is not read.
        if (!UnitMeshBuilt || UnitVertices.Length != segments*2+2)
        {
            BuildUnitMesh(segments);
        }
    }

    /// <summary>
    /// Ring vertices 0..s-1 are at Z 0 and s..2s-1 at Z 1, both starting at angle 0. Index 2s is
    /// the bottom center, left at zero, and 2s+1 is the top center. This gives 2s+2 vertices and 4s
    /// triangles.
    /// </summary>
    public static void BuildUnitMesh(int segments)
    {
        float x;
        int vertexCount = segments*2+2;
        int triangleCount = segments*4;
        Vector33[] unitVertices = new Vector33[vertexCount];
        Triangle2[] unitTriangles;
        unitTriangles = new Triangle2[triangleCount];
        int s, n, nextTop;
        float y;
        int next, top;
        double step = 2.0*Math.PI/segments;
        for (int i = 0; i < segments; i++)
        {
            double angle = ((double)i) * step;
            float cos = (float)Math.Cos(((float)i)*step);
            float sin = (float)Math.Sin(angle);
            y = sin;
            x = cos;
            unitVertices[i].X = x;
            unitVertices[i].Y = y;
            unitVertices[i+segments].X = x;
            unitVertices[i+segments].Y = y;
            unitVertices[i+segments].Z = 1.0f;


        }
        unitVertices[segments*2+1].Z = 1.0f;
        int topCenter = segments*2+1;
        int bottomCenter = segments*2;
        // Each segment adds two side triangles, then one bottom fan and one top fan triangle. The
        // modulo wraps segment s-1 back to ring index 0.
        for (s = 0; s < segments; s++)
        {
            next = (s + 1) % segments;
            nextTop = segments + (s + 1) % segments;
            top = segments + s;
            unitTriangles[s * 4].Vertices.I = s;
            unitTriangles[s * 4].Vertices.J = next;
            unitTriangles[s * 4].Vertices.K = nextTop;

            unitTriangles[s * 4 + 1].Vertices.I = s;
            unitTriangles[s * 4 + 1].Vertices.J = nextTop;
            unitTriangles[s * 4 + 1].Vertices.K = top;

            unitTriangles[s * 4 + 2].Vertices.I = s;
            unitTriangles[s * 4 + 2].Vertices.J = bottomCenter;
            unitTriangles[s * 4 + 2].Vertices.K = next;

            unitTriangles[s * 4 + 3].Vertices.I = top;
            unitTriangles[s * 4 + 3].Vertices.J = nextTop;
            unitTriangles[s * 4 + 3].Vertices.K = topCenter;
        }
        


        for (n = 0; n < unitTriangles.Length; n++)
        {
            unitTriangles[n].FaceNormal = unitTriangles[n].ComputeNormal(unitVertices);
        }
        // Neighbour links are made once on the cache, and AppendCylinderFaces offsets them for
        // each copy.
        FaceMesh.LinkNeighbors(unitTriangles);
        CylinderPrimitive2.UnitVertices = unitVertices;
        CylinderPrimitive2.UnitTriangles = unitTriangles;
        CylinderPrimitive2.UnitMeshBuilt = true;
    }

    /// <summary>
    /// Returns four times the segment count, for example 64 when MeshDetail is 1.
    /// </summary>
    public static int TotalVertexCount()
    {
        return ( SceneState.GetSettings().MeshDetail + 1 ) * 8 * 4;
    }

    /// <summary>
    /// Builds a flat list with three corners per triangle and four triangles per segment: bottom
    /// fan, two sides and top fan. Radius is 0.5 and Z runs 0 to 1, giving s*12 points.
    /// </summary>
    static void BuildSegmentMesh(int segments)
    {
        Vector33[] points;
        int i, stride, f;
        float x0, y0, x1, y1;
        Vector33[] normals;
        float radius;
        double step;
        Vector33 normal;
        int facesPerSegment = 4;
        int cornersPerFace = 3;
        stride = facesPerSegment * cornersPerFace;
        points = new Vector33[segments * facesPerSegment * cornersPerFace];
        normals = new Vector33[points.Length];
        radius = 0.5F;
        step = 2.0*Math.PI/segments;
        for (i = 0; i < segments; i++)
        {
            int next = (i+1)%segments;
            x0 = radius * (float)Math.Cos(((float)i) * step);
            y0 = radius * (float)Math.Sin(((float)i) * step);
            x1 = radius * (float)Math.Cos(((float)next) * step);
            y1 = radius * (float)Math.Sin(((float)next) * step);
            points[i * stride + 0] = new Vector33(x0, y0, 0.0f);
            points[i * stride + 1] = new Vector33(0.0f, 0.0f, 0.0f);
            points[i * stride + 2] = new Vector33(x1, y1, 0.0f);

            points[i * stride + 3] = new Vector33(x0, y0, 0.0f);
            points[i * stride + 4] = new Vector33(x1, y1, 1.0f);
            points[i * stride + 5] = new Vector33(x0, y0, 1.0f);

            points[i * stride + 6] = new Vector33(x0, y0, 0.0f);
            points[i * stride + 7] = new Vector33(x1, y1, 0.0f);
            points[i * stride + 8] = new Vector33(x1, y1, 1.0f);

            points[i * stride + 9] = new Vector33(x0, y0, 1.0f);
            points[i * stride + 10] = new Vector33(x1, y1, 1.0f);
            points[i * stride + 11] = new Vector33(0.0f, 0.0f, 1.0f);
        }




        // Each triangle gets one flat normal, copied to its three corners.
        for (f = 0; f < points.Length / 3; f++)
        {
            Vector33 edge1 = points[f * 3 + 1] - points[f * 3];
            Vector33 edge2 = points[f * 3 + 2] - points[f * 3];
            normal = Vector33.Cross(edge1,edge2).Normalized();
            normals[f * 3 + 0] = normal;
            normals[f * 3 + 1] = normal;
            normals[f * 3 + 2] = normal;
        }
        CylinderPrimitive2.SegmentVertices = points;
        CylinderPrimitive2.SegmentNormals = normals;
        CylinderPrimitive2.SegmentMeshBuilt = true;
    }

    /// <summary>
    /// Copies the cached flat list into vertices and normals at the given indices, advancing both;
    /// each array needs room for SegmentVertices.Length entries. The count comes from the cached
    /// list, fixed by the MeshDetail at build time.
    /// </summary>
    public static void AppendSegmentFaces(Vector33[] vertices, Vector33[] normals, ref int vertexIndex, ref int normalIndex, ref Vector33 start,float startRadius, float endRadius, ref Vector33 end)
    {
        int i;
        float z;
        int baseIndex, f;
        Vector33 normal;
        int firstVertex = vertexIndex;
        int segments = ( SceneState.GetSettings().MeshDetail + 1 ) * 8;
        if (!SegmentMeshBuilt)
        {
            BuildSegmentMesh(segments);
        }
        float length;
        Vector33 edge1, edge2;
        Vector33 axis = end - start;
        length = axis.Length();
        axis.MakeUnitLength();
        Vector33 up = Vector33.UnitZ;
        Matrix42 transform = Matrix42.RotationBetween(ref up, ref axis, false) * Matrix42.CreateTranslation(start.X, start.Y, start.Z);
        for (i = 0; i < CylinderPrimitive2.SegmentVertices.Length; i++)
        {
            z = CylinderPrimitive2.SegmentVertices[i].Z;
            // The radius is interpolated linearly by unit Z, and the cached radius is 0.5. So a
            // point with x 0.5 at z 0 and startRadius 2 lands at x 1; the radius arguments act as
            // diameters here.
            vertices[vertexIndex].X = ( (1-z)*startRadius+z * endRadius)*SegmentVertices[i].X;
            vertices[vertexIndex].Y = ( (1 - z) * startRadius + z * endRadius) * SegmentVertices[i].Y;
            vertices[vertexIndex].Z = length* z;
            Vector33.TransformPoint(ref vertices[vertexIndex],ref transform,out vertices[vertexIndex]);
            vertexIndex++;
        }
        normal = Vector33.Zero;
        edge1 = Vector33.Zero;
        edge2 = Vector33.Zero;
        baseIndex = 0;
        for (f = 0; f < CylinderPrimitive2.SegmentVertices.Length/3;f++)
        {
            baseIndex = firstVertex + f * 3;
            edge1 = vertices[baseIndex + 1] - vertices[baseIndex];
            edge2 = vertices[baseIndex + 2] - vertices[baseIndex];
            // This cross product is not normalized, so its length is twice the triangle's world
            // area.
            Vector33.CrossOf(ref edge1,ref edge2,out normal);
            normals[normalIndex] = normal;normalIndex++;
            normals[normalIndex] = normal; normalIndex++;
            normals[normalIndex] = normal; normalIndex++;
        }
    }
}

/// <summary>
/// Edge record with two endpoints, three indices and two neighbours. The index-free constructor
/// sets all indices to -1, and both constructors set the neighbours to -1.
/// </summary>
internal struct EdgePair
{
    public Point3D2 Start;
    public Point3D2 End;
    public int Index0;
    public int Index1;
    public int Index2;
    public int Neighbor0;
    public int Neighbor1;
    public EdgePair(Point3D2 start, Point3D2 end, int index0, int index1, int index2)
    {
        Start = start;
        End = end;
        Index0 = index0;
        Index1 = index1;
        Index2 = index2;
        Neighbor0 = -1;
        Neighbor1 = -1;
    }
    public EdgePair(Point3D2 start, Point3D2 end)
    {
        Start = start;
        End = end;
        Index0 = -1;
        Index1 = -1;
        Index2 = -1;
        Neighbor0 = -1;
        Neighbor1 = -1;
    }
    /// <summary>
    /// Reverses the edge's direction: it swaps the endpoints, Index1 with Index2 and the two
    /// neighbours, while Index0 stays as it is.
    /// </summary>
    public void Swap()
    {
        Point3D2 point = Start;
        Start = End;
        End = point;
        int index = Index1;
        Index1 = Index2;
        Index2 = index;
        int neighbor = Neighbor0;
        Neighbor0 = Neighbor1;
        Neighbor1 = neighbor;
    }
}

/// <summary>
/// Holds parallel lists of segment endpoints, where entry i of StartPoints pairs with entry i of
/// EndPoints.
/// </summary>
internal sealed class PointPairGrid
{
    public List<Vector33> StartPoints;
    public List<Vector33> EndPoints;
    Vector33 min, max;
    float spacing;
    public PointPairGrid(Vector33 min, Vector33 max, float spacing)
    {
        this.min = min;
        this.max = max;
        this.spacing = spacing;
        StartPoints = new List<Vector33>();
        EndPoints = new List<Vector33>();
        Build();
    }

    /// <summary>
    /// Adds X-, Y- and Z-parallel segments on a grid with the given spacing, each reaching half a
    /// spacing past the box at both ends. With min 0, max 4 and spacing 1, coordinates are 0.5, 1.5
    /// and 2.5, giving 9 segments per axis and 27 in all. Spacing must be positive, or the loops
    /// never advance.
    /// </summary>
    void Build()
    {
        for (float y = min.Y + spacing/2; y < max.Y - spacing/2; y+=spacing)
        {
            for (float z = min.Z + spacing/2; z < max.Z - spacing/2; z+=spacing)
            {
                Vector33 start = new Vector33(min.X-spacing/2,y,z);
                Vector33 end = new Vector33(max.X+spacing/2,y,z);
                StartPoints.Add(start);
                EndPoints.Add(end);
            }
        }
                for (float x = min.X + spacing/2; x < max.X - spacing/2; x+=spacing)
                {
                    for (float z = min.Z + spacing/2; z < max.Z - spacing/2; z+=spacing)
                    {
                        Vector33 start = new Vector33(x,min.Y-spacing/2,z);
                        Vector33 end = new Vector33(x,max.Y+spacing/2,z);
                        StartPoints.Add(start);
                        EndPoints.Add(end);
                    }
                }
                        for (float x = min.X + spacing/2; x < max.X - spacing/2; x+=spacing)
                        {
                            for (float y = min.Y + spacing/2; y < max.Y - spacing/2; y+=spacing)
                            {
                                Vector33 start = new Vector33(x,y,min.Z-spacing/2);
                                Vector33 end = new Vector33(x,y,max.Z+spacing/2);
                                StartPoints.Add(start);
                                EndPoints.Add(end);
                            }
                        }
    }

    /// <summary>
    /// Transforms both endpoint lists in place, keeping the pairs aligned by index.
    /// </summary>
    public void ApplyTransform(Matrix42 transform)
    {
        for (int i = 0; i < StartPoints.Count; i++)
        {
            StartPoints[i] = Vector33.TransformPosition(StartPoints[i],transform);
            EndPoints[i] = Vector33.TransformPosition(EndPoints[i],transform);
        }
    }
}

internal sealed class QuadPlateShape: IconDrawer
{
    protected override void OnPaintContent()
    {
        // Draws a rectangle outline from (0,0) to (1,0.5) with the stroke paint and a label from
        // the string table, then a 2-wide line at height 0.9.
        DrawPolygon(new SKPoint[] { new SKPoint(0f,0f),new SKPoint(0f,0.5f)
        ,new SKPoint(1f,0.5f),new SKPoint(1f,0.0f)},ColorPalette.GetStrokePaint(),false,EncodedStringTable.LookupString(-2032505798), 1.0f);
        DrawLine(0.0f, 0.9f, 0.9f, 0.9f, ColorPalette.GetTableHeaderColor(),2.0f);
    }
}
