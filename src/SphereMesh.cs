/*
 * Builds a sphere mesh by copying shared unit-sphere data kept in static fields. The constructor
 * copies the cached base triangles and vertices into new per-instance arrays, then scales them by
 * 1.05 times half the diameter and translates them to the centre. Subdivide splits every seed face
 * into four, with the new points pushed onto the unit sphere. Static appenders write either the
 * base mesh or a latitude/longitude triangle list, built once by BuildFaceData, into caller-owned
 * arrays, scaled and offset. Volume values are measured from the transformed vertices and cached
 * behind dirty flags.
 */
using System;
using System.Collections.Generic;

using SkiaSharp;

[FileType(FCore.io.FTypes.FSphere)]
internal sealed partial class SphereMesh : MeshModel, ISerializableSettings
{
    /// <summary>
    /// Base mesh data shared by all instances and filled by EnsureBaseMesh; instances copy it
    /// rather than changing it.
    /// </summary>
    private static Vector33[] baseVertices;

    private static Triangle2[] baseTriangles;

    /// <summary>
    /// The vertex set that Subdivide refines; seedFaces holds triples of indices into it.
    /// </summary>
    private static Vector33[] seedVertices;

    private static int[,] seedFaces;

    public static bool IsBaseReady = false;

    public static bool IsPrepared = false;

    /// <summary>
    /// Set once BuildFaceData has filled FaceVertices and FaceNormals, so AppendFaces builds them
    /// only on the first call.
    /// </summary>
    public static bool IsFaceDataReady = false;

    public static Vector33[] FaceVertices;

    public static Vector33[] FaceNormals;

    /// <summary>
    /// The number of longitude segments and of latitude rings used by BuildFaceData and
    /// GetFaceCount.
    /// </summary>
    public static int Detail = 13;

    public short PropertyCount => 0;

    public SphereMesh(float diameter, Vector33 center, SKColor color, bool reserved1 = false, bool reserved2 = false)
        : base(color)
    {
        // Enlarges half the diameter by 5 percent: a diameter of 2 gives a radius of 1.05.
        float radius = 1.05f * diameter / 2f;
        Vector33 position = center;
        SupportGenerator.sharedStopwatch.Start();
        EnsureBaseMesh();
        // Allocates fresh arrays for each instance, so the transforms below act on the copies and
        // not on the static base arrays.
        Vector33[] vertices = new Vector33[baseVertices.Length];
        SetVertices(vertices);
        SetTriangles(new Triangle2[baseTriangles.Length]);
        ResetTriangleIndices();
        baseTriangles.CopyTo(GetTriangles(), 0);
        baseVertices.CopyTo(GetVertices(), 0);
        RelinkTriangles();
        SupportGenerator.sharedStopwatch.Stop();
        Matrix42 scale = Matrix42.Scale(radius);
        Matrix42 translation = Matrix42.Translation(position);
        MultiplyTransform(scale);
        MultiplyTransform(translation);
        // The bounds are centred on the origin at plus or minus radius; they do not include the
        // center offset.
        SetBounds(new BoundingBox2(-radius * Vector33.One, radius * Vector33.One));
    }

    /// <summary>
    /// Writes through MeshModel unless SerializationHelper.SkipSerialization is set, in which case
    /// nothing is written; Deserialize follows the same rule for reading.
    /// </summary>
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.SkipSerialization)
        {
            base.Serialize(writer);
        }
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipSerialization)
        {
            base.Deserialize(reader);
        }
    }

    /// <summary>
    /// Builds the base mesh on first use and returns 0 if the triangles are still null afterwards;
    /// GetBaseVertexCount does the same for vertices.
    /// </summary>
    public static int GetBaseFaceCount()
    {
        if (!IsBaseReady)
        {
            EnsureBaseMesh();
        }

        if (baseTriangles != null)
        {
            return baseTriangles.Length;
        }

        return 0;
    }

    public static int GetBaseVertexCount()
    {
        if (!IsBaseReady)
        {
            EnsureBaseMesh();
        }

        if (baseVertices != null)
        {
            return baseVertices.Length;
        }

        return 0;
    }

    public SphereMesh Clone2()
    {
        return (SphereMesh)CloneCore();
    }

    protected MeshModel CloneCore()
    {
        return (SphereMesh)base.CloneCore();
    }

    /// <summary>
    /// Starts from 20 and multiplies by 4 once for each level from 0 to MeshDetail. For example,
    /// MeshDetail 2 gives 20 × 4³ = 1280.
    /// </summary>
    private static int ComputeFaceCount()
    {
        int num = 20;
        for (int level = 0; level < SceneState.GetSettings().MeshDetail + 1; level++)
        {
            num *= 4;
        }

        return num;
    }

    /// <summary>
    /// Averages the transformed vertices by adding each one times 1/count. With no vertices the
    /// loop does not run and the result is zero.
    /// </summary>
    public Vector33 ComputeCentroid2()
    {
        float num = 1f / GetVertices().Length;
        Vector33 empty = Vector33.Zero;

        for (int num2 = 0; num2 < GetVertices().Length; num2++)
        {
            empty += num * TransformPoint(GetVertices()[num2]);
        }

        return empty;
    }

    /// <summary>
    /// The radius is the distance from the first transformed vertex to the centroid; an empty
    /// vertex array makes the index throw.
    /// </summary>
    public float ComputeRadius()
    {
        return (TransformPoint(GetVertices()[0]) - ComputeCentroid2()).Length();
    }

    /// <summary>
    /// Recomputed only while VolumeDirty is set, and the flag is cleared first. The stored value is
    /// 4·π·r², so r = 1 gives about 12.566.
    /// </summary>
    public override float ComputeVolume()
    {
        if (VolumeDirty)
        {
            VolumeDirty = false;
            float num = ComputeRadius();
            SetVolume(MathF.PI * 4f * num * num);
        }

        return GetVolume();
    }

    /// <summary>
    /// Uses the same caching with SignedVolumeDirty. 4.1887903 is 4π/3, so r = 2 gives 4.1887903 ×
    /// 8 ≈ 33.51.
    /// </summary>
    public override float ComputeSignedVolume()
    {
        if (SignedVolumeDirty)
        {
            SignedVolumeDirty = false;
            float num = ComputeRadius();
            SetSignedVolume(4.1887903f * num * num * num);
        }

        return GetSignedVolume();
    }

    /// <summary>
    /// Maps each point to its index in lookup and gives unseen points the next free index, so a
    /// point shared between faces keeps one index. With an empty lookup, points A, B, A give 0, 1,
    /// 0.
    /// </summary>
    private static int[] IndexVertices(Dictionary<Vector33, int> lookup, Vector33[] points)
    {
        int[] array = new int[points.Length];

        for (int num = 0; num < points.Length; num++)
        {
            int num2 = 0;
            if (!lookup.TryGetValue(points[num], out num2))
            {
                lookup.Add(points[num], lookup.Count);
                array[num] = lookup.Count - 1;
            }
            else
            {
                array[num] = num2;
            }
        }

        return array;
    }

    /// <summary>
    /// Replaces every seed face with four: one at each corner and a middle one joining the three
    /// edge midpoints. Seed faces grow fourfold, and seedVertices is rebuilt so each distinct
    /// position appears once.
    /// </summary>
    private static void Subdivide()
    {
        int[,] array = new int[seedFaces.GetLength(0) * 4, 3];
        Dictionary<Vector33, int> dictionary = new Dictionary<Vector33, int>();

        int i = 0;
        while (i < seedFaces.GetLength(0))
        {
            Vector33 first = seedVertices[seedFaces[i, 0]];
            Vector33 second = seedVertices[seedFaces[i, 1]];
            Vector33 third = seedVertices[seedFaces[i, 2]];
            // Normalises the midpoints onto the unit sphere, and the dictionary then merges them
            // by exact value across the faces that share an edge.
            Vector33 mid = Vector33.Midpoint(first, second);
            Vector33 mid01 = mid.Normalized();
            mid = Vector33.Midpoint(second, third);
            Vector33 mid12 = mid.Normalized();
            mid = Vector33.Midpoint(third, first);
            Vector33 mid20 = mid.Normalized();

            int[] corner0 = IndexVertices(dictionary, new Vector33[] { first, mid01, mid20 });
            array[i * 4, 0] = corner0[0];
            array[i * 4, 1] = corner0[1];
            array[i * 4, 2] = corner0[2];
            int[] corner1 = IndexVertices(dictionary, new Vector33[] { mid01, second, mid12 });
            array[i * 4 + 1, 0] = corner1[0];
            array[i * 4 + 1, 1] = corner1[1];
            array[i * 4 + 1, 2] = corner1[2];
            int[] corner2 = IndexVertices(dictionary, new Vector33[] { mid12, third, mid20 });
            array[i * 4 + 2, 0] = corner2[0];
            array[i * 4 + 2, 1] = corner2[1];
            array[i * 4 + 2, 2] = corner2[2];
            // The middle face uses the midpoints in order 20, 01, 12, so it keeps the same corner
            // order as the three corner faces around it.
            int[] inner = IndexVertices(dictionary, new Vector33[] { mid20, mid01, mid12 });
            array[i * 4 + 3, 0] = inner[0];
            array[i * 4 + 3, 1] = inner[1];
            array[i * 4 + 3, 2] = inner[2];
            i++;
        }

        // Dictionary values are dense indices from 0 to Count-1, so writing each key at its value
        // gives an array that matches the new face indices.
        seedFaces = array;
        Vector33[] vertices = new Vector33[dictionary.Count];

        foreach (KeyValuePair<Vector33, int> item in dictionary)
        {
            vertices[item.Value] = item.Key;
        }

        seedVertices = vertices;
    }

    /// <summary>
    /// Appends one copy of the base mesh at vertexIndex and triangleIndex and advances both refs;
    /// the arrays need room for the base counts past those indices. Each vertex is scaled and then
    /// offset: scale 2 and offset (1,0,0) turn (0,0,1) into (1,0,2).
    /// </summary>
    public static void AppendTransformedFaces(Triangle2[] triangles, Vector33[] vertices, ref int vertexIndex, ref int triangleIndex, ref Vector33 offset, float scale)
    {
        EnsureBaseMesh();
        // Captures the starting triangle index before the loop advances triangleIndex, so every
        // normal index is shifted by the same amount.
        int normalOffset = triangleIndex;

        for (int i = 0; i < baseTriangles.Length; i++)
        {
            // Triangles are written first while vertexIndex still holds the start, so their
            // shifted indices point at the vertices appended below.
            triangles[triangleIndex].VertexIndices.A = baseTriangles[i].VertexIndices.A + vertexIndex;
            triangles[triangleIndex].VertexIndices.B = baseTriangles[i].VertexIndices.B + vertexIndex;
            triangles[triangleIndex].VertexIndices.C = baseTriangles[i].VertexIndices.C + vertexIndex;
            triangles[triangleIndex].NormalIndices.A = baseTriangles[i].NormalIndices.A + normalOffset;
            triangles[triangleIndex].NormalIndices.B = baseTriangles[i].NormalIndices.B + normalOffset;
            triangles[triangleIndex].NormalIndices.C = baseTriangles[i].NormalIndices.C + normalOffset;
            triangles[triangleIndex].Normal.X = baseTriangles[i].Normal.X;
            triangles[triangleIndex].Normal.Y = baseTriangles[i].Normal.Y;
            triangles[triangleIndex].Normal.Z = baseTriangles[i].Normal.Z;
            triangleIndex++;
        }

        for (int i = 0; i < baseVertices.Length; i++)
        {
            vertices[vertexIndex].X = baseVertices[i].X * scale + offset.X;
            vertices[vertexIndex].Y = baseVertices[i].Y * scale + offset.Y;
            vertices[vertexIndex].Z = baseVertices[i].Z * scale + offset.Z;
            vertexIndex++;
        }
    }

    /// <summary>
    /// Matches BuildFaceData: one triangle per segment in the first and last rings and two in each
    /// ring between, giving Detail × (2·Detail − 2). Detail 13 gives 13 × 24 = 312.
    /// </summary>
    public static int GetFaceCount()
    {
        int num = Detail;
        return num * (num * 2 - 2);
    }

    /// <summary>
    /// Builds a radius-0.5 sphere as separate triangles with three unshared vertices each, stepping
    /// longitude by 2π/Detail and latitude by π/Detail. Each face normal is the normalised cross
    /// product of the two edges from its first vertex, repeated for all three corners.
    /// </summary>
    private static void BuildFaceData()
    {
        int segments = Detail;
        int rings = Detail;
        int faceCount = segments * (rings * 2 - 2);
        float radius = 0.5f;
        double lonStep = Math.PI * 2.0 / segments;
        double latStep = Math.PI / rings;
        Vector33[] array = new Vector33[faceCount * 3];
        Vector33[] array2 = new Vector33[array.Length];
        int num5 = 0;

        for (int i = 0; i < segments; i++)
        {
            // Wraps the last segment back to index 0 so the strip closes around the full circle.
            int next = (i + 1) % segments;

            for (int j = 0; j < rings; j++)
            {
                int jNext = j + 1;
                double lon = i * lonStep;
                double lonNext = next * lonStep;
                double lat = j * latStep;
                double latNext = jNext * latStep;

                // Rows touching latitude 0 or π emit one triangle per segment and the others emit
                // two, which is the count faceCount assumes when sizing the array.
                if (j == 0)
                {
                    Vector33 vector1 = MathUtil.SphericalToCartesian(radius, lon, lat);
                    Vector33 vector2 = MathUtil.SphericalToCartesian(radius, lon, latNext);
                    Vector33 vector3 = MathUtil.SphericalToCartesian(radius, lonNext, latNext);
                    array[num5 * 3] = vector1;
                    array[num5 * 3 + 1] = vector2;
                    array[num5 * 3 + 2] = vector3;
                    num5++;
                }
                else if (j == rings - 1)
                {
                    Vector33 vector1 = MathUtil.SphericalToCartesian(radius, lon, lat);
                    Vector33 vector2 = MathUtil.SphericalToCartesian(radius, lonNext, lat);
                    Vector33 vector3 = MathUtil.SphericalToCartesian(radius, lon, latNext);
                    // The vertex order differs between the cases, and that order sets the winding
                    // and so the direction of the cross-product normal below.
                    array[num5 * 3] = vector2;
                    array[num5 * 3 + 1] = vector1;
                    array[num5 * 3 + 2] = vector3;
                    num5++;
                }
                else
                {
                    Vector33 vector1 = MathUtil.SphericalToCartesian(radius, lon, lat);
                    Vector33 vector2 = MathUtil.SphericalToCartesian(radius, lonNext, lat);
                    Vector33 vector3 = MathUtil.SphericalToCartesian(radius, lon, latNext);
                    Vector33 vector4 = MathUtil.SphericalToCartesian(radius, lonNext, latNext);
                    array[num5 * 3] = vector1;
                    array[num5 * 3 + 1] = vector3;
                    array[num5 * 3 + 2] = vector2;
                    num5++;
                    array[num5 * 3] = vector2;
                    array[num5 * 3 + 1] = vector3;
                    array[num5 * 3 + 2] = vector4;
                    num5++;
                }
            }
        }

        for (int num6 = 0; num6 < array.Length / 3; num6++)
        {
            Vector33 edge1 = array[num6 * 3 + 1] - array[num6 * 3];
            Vector33 edge2 = array[num6 * 3 + 2] - array[num6 * 3];
            Vector33 normal = Vector33.Cross(edge1, edge2).Normalized();
            array2[num6 * 3] = normal;
            array2[num6 * 3 + 1] = normal;
            array2[num6 * 3 + 2] = normal;
        }

        FaceVertices = array;
        FaceNormals = array2;
        IsFaceDataReady = true;
    }

    /// <summary>
    /// Appends the cached latitude/longitude triangles into caller arrays, scaled and offset, and
    /// builds them on the first call. Normals are recomputed from the written vertices and are not
    /// normalised, so their length grows with scale squared.
    /// </summary>
    public static void AppendFaces(Vector33[] vertices, Vector33[] normals, ref int vertexIndex, ref int normalIndex, ref Vector33 offset, float scale)
    {
        // Records where this call's vertices begin, so the normal loop reads back exactly the
        // triangles just written.
        int start = vertexIndex;

        if (!IsFaceDataReady)
        {
            BuildFaceData();
        }

        for (int i = 0; i < FaceVertices.Length; i++)
        {
            vertices[vertexIndex].X = FaceVertices[i].X * scale + offset.X;
            vertices[vertexIndex].Y = FaceVertices[i].Y * scale + offset.Y;
            vertices[vertexIndex].Z = FaceVertices[i].Z * scale + offset.Z;
            vertexIndex++;
        }

        Vector33 normal = Vector33.Zero;
        Vector33 edge1 = Vector33.Zero;
        Vector33 edge2 = Vector33.Zero;
        int index = 0;
        // normalIndex advances separately from vertexIndex, by three normals per face, one for
        // each corner.
        for (int face = 0; face < FaceVertices.Length / 3; face++)
        {
            index = start + face * 3;
            edge1 = vertices[index + 1] - vertices[index];
            edge2 = vertices[index + 2] - vertices[index];
            Vector33.Cross(ref edge1, ref edge2, out normal);
            normals[normalIndex] = normal;
            normalIndex++;
            normals[normalIndex] = normal;
            normalIndex++;
            normals[normalIndex] = normal;
            normalIndex++;
        }
    }
}
