using System;

/// <summary>
/// The shared unit-sphere mesh every sphere copies from: an icosahedron whose faces are split
/// (MeshDetail + 1) times, each split pushing the new points back onto the unit sphere.
/// </summary>
internal sealed partial class SphereMesh
{
    private static readonly object baseLock = new object();

    /// <summary>
    /// Builds the base vertices and triangles once (later calls return at once). Triangles keep the
    /// icosahedron's winding, counter-clockwise seen from outside, so the face normals point out;
    /// neighbour links start open (-1) and are linked per instance.
    /// </summary>
    private static void EnsureBaseMesh()
    {
        if (IsBaseReady)
        {
            return;
        }

        lock (baseLock)
        {
            if (IsBaseReady)
            {
                return;
            }

            float t = (1f + MathF.Sqrt(5f)) / 2f;
            seedVertices = new Vector33[]
            {
                new Vector33(-1f, t, 0f), new Vector33(1f, t, 0f), new Vector33(-1f, -t, 0f), new Vector33(1f, -t, 0f),
                new Vector33(0f, -1f, t), new Vector33(0f, 1f, t), new Vector33(0f, -1f, -t), new Vector33(0f, 1f, -t),
                new Vector33(t, 0f, -1f), new Vector33(t, 0f, 1f), new Vector33(-t, 0f, -1f), new Vector33(-t, 0f, 1f),
            };
            for (int i = 0; i < seedVertices.Length; i++)
            {
                seedVertices[i] = seedVertices[i].Normalized();
            }

            seedFaces = new int[,]
            {
                { 0, 11, 5 }, { 0, 5, 1 }, { 0, 1, 7 }, { 0, 7, 10 }, { 0, 10, 11 },
                { 1, 5, 9 }, { 5, 11, 4 }, { 11, 10, 2 }, { 10, 7, 6 }, { 7, 1, 8 },
                { 3, 9, 4 }, { 3, 4, 2 }, { 3, 2, 6 }, { 3, 6, 8 }, { 3, 8, 9 },
                { 4, 9, 5 }, { 2, 4, 11 }, { 6, 2, 10 }, { 8, 6, 7 }, { 9, 8, 1 },
            };

            int passes = SceneState.GetSettings().MeshDetail + 1;
            for (int level = 0; level < passes; level++)
            {
                Subdivide();
            }

            Vector33[] vertices = seedVertices;
            Triangle2[] triangles = new Triangle2[seedFaces.GetLength(0)];
            for (int i = 0; i < triangles.Length; i++)
            {
                int a = seedFaces[i, 0];
                int b = seedFaces[i, 1];
                int c = seedFaces[i, 2];
                triangles[i].VertexIndices = new GridIndex(a, b, c);
                triangles[i].NeighborIndices = new GridIndex(-1);
                triangles[i].Normal = Vector33.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]).Normalized();
            }

            baseVertices = vertices;
            baseTriangles = triangles;
            IsBaseReady = true;
        }
    }
}
