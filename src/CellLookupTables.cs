using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// One cube of a distance grid for marching cubes: the eight corner positions and the distance
/// value at each. Corner order (x, y, z offsets): 0 (0,0,0), 1 (1,0,0), 2 (1,0,1), 3 (0,0,1),
/// 4 (0,1,0), 5 (1,1,0), 6 (1,1,1), 7 (0,1,1).
/// </summary>
public sealed class CubeCell
{
    public Coordinate3D[] Corners = new Coordinate3D[8];
    public float[] Values = new float[8];
}

/// <summary>
/// Marching cubes over a <see cref="SignedDistanceGrid"/>: the lookup tables (which cube edges a
/// corner pattern cuts, and how the cut points form triangles) and the surface extraction at an
/// iso level. A corner counts as inside when its value is below the iso level; triangles are
/// wound so that (b - a) x (c - a) points from inside to outside.
/// </summary>
internal sealed class CellLookupTables
{
    /// <summary>The two corners joined by each of the 12 edges.</summary>
    public static readonly int[,] EdgeCorners = new int[12, 2]
    {
        { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 0 },
        { 4, 5 }, { 5, 6 }, { 6, 7 }, { 7, 4 },
        { 0, 4 }, { 1, 5 }, { 2, 6 }, { 3, 7 },
    };

    /// <summary>For each corner pattern (bit i set = corner i inside), bit e set when edge e is cut.</summary>
    public static readonly int[] EdgeFlags = new int[256]
    {
        0x000, 0x109, 0x203, 0x30a, 0x406, 0x50f, 0x605, 0x70c,
        0x80c, 0x905, 0xa0f, 0xb06, 0xc0a, 0xd03, 0xe09, 0xf00,
        0x190, 0x099, 0x393, 0x29a, 0x596, 0x49f, 0x795, 0x69c,
        0x99c, 0x895, 0xb9f, 0xa96, 0xd9a, 0xc93, 0xf99, 0xe90,
        0x230, 0x339, 0x033, 0x13a, 0x636, 0x73f, 0x435, 0x53c,
        0xa3c, 0xb35, 0x83f, 0x936, 0xe3a, 0xf33, 0xc39, 0xd30,
        0x3a0, 0x2a9, 0x1a3, 0x0aa, 0x7a6, 0x6af, 0x5a5, 0x4ac,
        0xbac, 0xaa5, 0x9af, 0x8a6, 0xfaa, 0xea3, 0xda9, 0xca0,
        0x460, 0x569, 0x663, 0x76a, 0x066, 0x16f, 0x265, 0x36c,
        0xc6c, 0xd65, 0xe6f, 0xf66, 0x86a, 0x963, 0xa69, 0xb60,
        0x5f0, 0x4f9, 0x7f3, 0x6fa, 0x1f6, 0x0ff, 0x3f5, 0x2fc,
        0xdfc, 0xcf5, 0xfff, 0xef6, 0x9fa, 0x8f3, 0xbf9, 0xaf0,
        0x650, 0x759, 0x453, 0x55a, 0x256, 0x35f, 0x055, 0x15c,
        0xe5c, 0xf55, 0xc5f, 0xd56, 0xa5a, 0xb53, 0x859, 0x950,
        0x7c0, 0x6c9, 0x5c3, 0x4ca, 0x3c6, 0x2cf, 0x1c5, 0x0cc,
        0xfcc, 0xec5, 0xdcf, 0xcc6, 0xbca, 0xac3, 0x9c9, 0x8c0,
        0x8c0, 0x9c9, 0xac3, 0xbca, 0xcc6, 0xdcf, 0xec5, 0xfcc,
        0x0cc, 0x1c5, 0x2cf, 0x3c6, 0x4ca, 0x5c3, 0x6c9, 0x7c0,
        0x950, 0x859, 0xb53, 0xa5a, 0xd56, 0xc5f, 0xf55, 0xe5c,
        0x15c, 0x055, 0x35f, 0x256, 0x55a, 0x453, 0x759, 0x650,
        0xaf0, 0xbf9, 0x8f3, 0x9fa, 0xef6, 0xfff, 0xcf5, 0xdfc,
        0x2fc, 0x3f5, 0x0ff, 0x1f6, 0x6fa, 0x7f3, 0x4f9, 0x5f0,
        0xb60, 0xa69, 0x963, 0x86a, 0xf66, 0xe6f, 0xd65, 0xc6c,
        0x36c, 0x265, 0x16f, 0x066, 0x76a, 0x663, 0x569, 0x460,
        0xca0, 0xda9, 0xea3, 0xfaa, 0x8a6, 0x9af, 0xaa5, 0xbac,
        0x4ac, 0x5a5, 0x6af, 0x7a6, 0x0aa, 0x1a3, 0x2a9, 0x3a0,
        0xd30, 0xc39, 0xf33, 0xe3a, 0x936, 0x83f, 0xb35, 0xa3c,
        0x53c, 0x435, 0x73f, 0x636, 0x13a, 0x033, 0x339, 0x230,
        0xe90, 0xf99, 0xc93, 0xd9a, 0xa96, 0xb9f, 0x895, 0x99c,
        0x69c, 0x795, 0x49f, 0x596, 0x29a, 0x393, 0x099, 0x190,
        0xf00, 0xe09, 0xd03, 0xc0a, 0xb06, 0xa0f, 0x905, 0x80c,
        0x70c, 0x605, 0x50f, 0x406, 0x30a, 0x203, 0x109, 0x000,
    };

    /// <summary>For each corner pattern, up to five triangles as edge triples, ended by -1.</summary>
    public static readonly int[,] TriangleTable = new int[256, 16]
    {
        { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 1, 9, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 1, 8, 1, 9, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 10, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 10, 9, 0, 10, 0, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 2, 8, 2, 10, 8, 10, 9, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 2, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 1, 8, 1, 9, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 10, 3, 10, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 10, 8, 10, 1, 8, 1, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 10, 3, 10, 9, 3, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 10, 8, 10, 9, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 1, 7, 1, 9, 7, 9, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 4, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, 10, 9, 0, 10, 0, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 2, 7, 2, 10, 7, 10, 9, 7, 9, 4, -1, -1, -1, -1 },
        { 7, 8, 4, 3, 11, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 0, 7, 0, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, 3, 11, 2, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 1, 7, 1, 9, 7, 9, 4, -1, -1, -1, -1 },
        { 7, 8, 4, 3, 11, 10, 3, 10, 1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 11, 10, 7, 10, 1, 7, 1, 0, 7, 0, 4, -1, -1, -1, -1 },
        { 7, 8, 4, 3, 11, 10, 3, 10, 9, 3, 9, 0, -1, -1, -1, -1 },
        { 7, 11, 10, 7, 10, 9, 7, 9, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 9, 5, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 1, 5, 4, 1, 4, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 1, 8, 1, 5, 8, 5, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 9, 5, 4, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 9, 5, 4, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 10, 5, 4, 10, 4, 0, 10, 0, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 2, 8, 2, 10, 8, 10, 5, 8, 5, 4, -1, -1, -1, -1 },
        { 3, 11, 2, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 0, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 2, 1, 5, 4, 1, 4, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 1, 8, 1, 5, 8, 5, 4, -1, -1, -1, -1 },
        { 3, 11, 10, 3, 10, 1, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 10, 8, 10, 1, 8, 1, 0, 9, 5, 4, -1, -1, -1, -1 },
        { 3, 11, 10, 3, 10, 5, 3, 5, 4, 3, 4, 0, -1, -1, -1, -1 },
        { 8, 11, 10, 8, 10, 5, 8, 5, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 5, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 9, 7, 9, 5, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 0, 7, 0, 1, 7, 1, 5, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 1, 7, 1, 5, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 5, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 9, 7, 9, 5, 10, 1, 2, -1, -1, -1, -1 },
        { 7, 8, 0, 7, 0, 2, 7, 2, 10, 7, 10, 5, -1, -1, -1, -1 },
        { 7, 3, 2, 7, 2, 10, 7, 10, 5, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 5, 3, 11, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 0, 7, 0, 9, 7, 9, 5, -1, -1, -1, -1 },
        { 7, 8, 0, 7, 0, 1, 7, 1, 5, 3, 11, 2, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 1, 7, 1, 5, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 5, 3, 11, 10, 3, 10, 1, -1, -1, -1, -1 },
        { 7, 11, 10, 7, 10, 1, 7, 1, 0, 7, 0, 9, 7, 9, 5, -1 },
        { 7, 8, 0, 7, 0, 3, 7, 3, 11, 7, 11, 10, 7, 10, 5, -1 },
        { 7, 11, 10, 7, 10, 5, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 5, 10, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 5, 10, 6, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 1, 8, 1, 9, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 5, 1, 2, 5, 2, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 5, 1, 2, 5, 2, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 5, 9, 0, 5, 0, 2, 5, 2, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 2, 8, 2, 6, 8, 6, 5, 8, 5, 9, -1, -1, -1, -1 },
        { 3, 11, 2, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 0, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 2, 5, 10, 6, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 1, 8, 1, 9, 5, 10, 6, -1, -1, -1, -1 },
        { 3, 11, 6, 3, 6, 5, 3, 5, 1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 6, 8, 6, 5, 8, 5, 1, 8, 1, 0, -1, -1, -1, -1 },
        { 3, 11, 6, 3, 6, 5, 3, 5, 9, 3, 9, 0, -1, -1, -1, -1 },
        { 8, 11, 6, 8, 6, 5, 8, 5, 9, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 4, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 4, 5, 10, 6, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 1, 7, 1, 9, 7, 9, 4, 5, 10, 6, -1, -1, -1, -1 },
        { 7, 8, 4, 5, 1, 2, 5, 2, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 4, 5, 1, 2, 5, 2, 6, -1, -1, -1, -1 },
        { 7, 8, 4, 5, 9, 0, 5, 0, 2, 5, 2, 6, -1, -1, -1, -1 },
        { 7, 3, 2, 7, 2, 6, 7, 6, 5, 7, 5, 9, 7, 9, 4, -1 },
        { 7, 8, 4, 3, 11, 2, 5, 10, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 0, 7, 0, 4, 5, 10, 6, -1, -1, -1, -1 },
        { 7, 8, 4, 3, 11, 2, 5, 10, 6, 1, 9, 0, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 1, 7, 1, 9, 7, 9, 4, 5, 10, 6, -1 },
        { 7, 8, 4, 3, 11, 6, 3, 6, 5, 3, 5, 1, -1, -1, -1, -1 },
        { 7, 11, 6, 7, 6, 5, 7, 5, 1, 7, 1, 0, 7, 0, 4, -1 },
        { 7, 8, 4, 3, 11, 6, 3, 6, 5, 3, 5, 9, 3, 9, 0, -1 },
        { 7, 11, 6, 7, 6, 5, 7, 5, 9, 7, 9, 4, -1, -1, -1, -1 },
        { 9, 10, 6, 9, 6, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 9, 10, 6, 9, 6, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 1, 10, 6, 1, 6, 4, 1, 4, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 1, 8, 1, 10, 8, 10, 6, 8, 6, 4, -1, -1, -1, -1 },
        { 9, 1, 2, 9, 2, 6, 9, 6, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 0, 9, 1, 2, 9, 2, 6, 9, 6, 4, -1, -1, -1, -1 },
        { 0, 2, 6, 0, 6, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 3, 2, 8, 2, 6, 8, 6, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 11, 2, 9, 10, 6, 9, 6, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 0, 9, 10, 6, 9, 6, 4, -1, -1, -1, -1 },
        { 3, 11, 2, 1, 10, 6, 1, 6, 4, 1, 4, 0, -1, -1, -1, -1 },
        { 8, 11, 2, 8, 2, 1, 8, 1, 10, 8, 10, 6, 8, 6, 4, -1 },
        { 3, 11, 6, 3, 6, 4, 3, 4, 9, 3, 9, 1, -1, -1, -1, -1 },
        { 8, 11, 6, 8, 6, 4, 8, 4, 9, 8, 9, 1, 8, 1, 0, -1 },
        { 3, 11, 6, 3, 6, 4, 3, 4, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 11, 6, 8, 6, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 10, 7, 10, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 9, 7, 9, 10, 7, 10, 6, -1, -1, -1, -1 },
        { 7, 8, 0, 7, 0, 1, 7, 1, 10, 7, 10, 6, -1, -1, -1, -1 },
        { 7, 3, 1, 7, 1, 10, 7, 10, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 1, 7, 1, 2, 7, 2, 6, -1, -1, -1, -1 },
        { 7, 3, 0, 7, 0, 9, 7, 9, 1, 7, 1, 2, 7, 2, 6, -1 },
        { 7, 8, 0, 7, 0, 2, 7, 2, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 3, 2, 7, 2, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 10, 7, 10, 6, 3, 11, 2, -1, -1, -1, -1 },
        { 7, 11, 2, 7, 2, 0, 7, 0, 9, 7, 9, 10, 7, 10, 6, -1 },
        { 7, 8, 0, 7, 0, 1, 7, 1, 10, 7, 10, 6, 3, 11, 2, -1 },
        { 7, 11, 2, 7, 2, 1, 7, 1, 10, 7, 10, 6, -1, -1, -1, -1 },
        { 7, 8, 9, 7, 9, 1, 7, 1, 3, 7, 3, 11, 7, 11, 6, -1 },
        { 7, 11, 6, 9, 1, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 7, 8, 0, 7, 0, 3, 7, 3, 11, 7, 11, 6, -1, -1, -1, -1 },
        { 7, 11, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 1, 8, 1, 9, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 0, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 10, 9, 0, 10, 0, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 2, 8, 2, 10, 8, 10, 9, -1, -1, -1, -1 },
        { 3, 7, 6, 3, 6, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 2, 8, 2, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 7, 6, 3, 6, 2, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 2, 8, 2, 1, 8, 1, 9, -1, -1, -1, -1 },
        { 3, 7, 6, 3, 6, 10, 3, 10, 1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 10, 8, 10, 1, 8, 1, 0, -1, -1, -1, -1 },
        { 3, 7, 6, 3, 6, 10, 3, 10, 9, 3, 9, 0, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 10, 8, 10, 9, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 4, 11, 4, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 4, 11, 4, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 4, 11, 4, 6, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 1, 11, 1, 9, 11, 9, 4, 11, 4, 6, -1, -1, -1, -1 },
        { 11, 8, 4, 11, 4, 6, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 4, 11, 4, 6, 10, 1, 2, -1, -1, -1, -1 },
        { 11, 8, 4, 11, 4, 6, 10, 9, 0, 10, 0, 2, -1, -1, -1, -1 },
        { 11, 3, 2, 11, 2, 10, 11, 10, 9, 11, 9, 4, 11, 4, 6, -1 },
        { 3, 8, 4, 3, 4, 6, 3, 6, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 2, 0, 4, 2, 4, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 6, 3, 6, 2, 1, 9, 0, -1, -1, -1, -1 },
        { 1, 9, 4, 1, 4, 6, 1, 6, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 6, 3, 6, 10, 3, 10, 1, -1, -1, -1, -1 },
        { 10, 1, 0, 10, 0, 4, 10, 4, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 6, 3, 6, 10, 3, 10, 9, 3, 9, 0, -1 },
        { 10, 9, 4, 10, 4, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 0, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 1, 5, 4, 1, 4, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 1, 8, 1, 5, 8, 5, 4, -1, -1, -1, -1 },
        { 11, 7, 6, 9, 5, 4, 10, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 0, 9, 5, 4, 10, 1, 2, -1, -1, -1, -1 },
        { 11, 7, 6, 10, 5, 4, 10, 4, 0, 10, 0, 2, -1, -1, -1, -1 },
        { 11, 7, 6, 8, 3, 2, 8, 2, 10, 8, 10, 5, 8, 5, 4, -1 },
        { 3, 7, 6, 3, 6, 2, 9, 5, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 2, 8, 2, 0, 9, 5, 4, -1, -1, -1, -1 },
        { 3, 7, 6, 3, 6, 2, 1, 5, 4, 1, 4, 0, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 2, 8, 2, 1, 8, 1, 5, 8, 5, 4, -1 },
        { 3, 7, 6, 3, 6, 10, 3, 10, 1, 9, 5, 4, -1, -1, -1, -1 },
        { 8, 7, 6, 8, 6, 10, 8, 10, 1, 8, 1, 0, 9, 5, 4, -1 },
        { 3, 7, 6, 3, 6, 10, 3, 10, 5, 3, 5, 4, 3, 4, 0, -1 },
        { 8, 7, 6, 8, 6, 10, 8, 10, 5, 8, 5, 4, -1, -1, -1, -1 },
        { 11, 8, 9, 11, 9, 5, 11, 5, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 9, 11, 9, 5, 11, 5, 6, -1, -1, -1, -1 },
        { 11, 8, 0, 11, 0, 1, 11, 1, 5, 11, 5, 6, -1, -1, -1, -1 },
        { 11, 3, 1, 11, 1, 5, 11, 5, 6, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 9, 11, 9, 5, 11, 5, 6, 10, 1, 2, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 9, 11, 9, 5, 11, 5, 6, 10, 1, 2, -1 },
        { 11, 8, 0, 11, 0, 2, 11, 2, 10, 11, 10, 5, 11, 5, 6, -1 },
        { 11, 3, 2, 11, 2, 10, 11, 10, 5, 11, 5, 6, -1, -1, -1, -1 },
        { 3, 8, 9, 3, 9, 5, 3, 5, 6, 3, 6, 2, -1, -1, -1, -1 },
        { 9, 5, 6, 9, 6, 2, 9, 2, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 0, 3, 0, 1, 3, 1, 5, 3, 5, 6, 3, 6, 2, -1 },
        { 1, 5, 6, 1, 6, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 9, 3, 9, 5, 3, 5, 6, 3, 6, 10, 3, 10, 1, -1 },
        { 9, 5, 6, 9, 6, 10, 9, 10, 1, 9, 1, 0, -1, -1, -1, -1 },
        { 3, 8, 0, 10, 5, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 10, 5, 6, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 10, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 10, 8, 3, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 10, 1, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 10, 8, 3, 1, 8, 1, 9, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 1, 11, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 1, 11, 1, 2, 8, 3, 0, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 9, 11, 9, 0, 11, 0, 2, -1, -1, -1, -1 },
        { 11, 7, 5, 11, 5, 9, 11, 9, 8, 11, 8, 3, 11, 3, 2, -1 },
        { 3, 7, 5, 3, 5, 10, 3, 10, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 5, 8, 5, 10, 8, 10, 2, 8, 2, 0, -1, -1, -1, -1 },
        { 3, 7, 5, 3, 5, 10, 3, 10, 2, 1, 9, 0, -1, -1, -1, -1 },
        { 8, 7, 5, 8, 5, 10, 8, 10, 2, 8, 2, 1, 8, 1, 9, -1 },
        { 3, 7, 5, 3, 5, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 5, 8, 5, 1, 8, 1, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 7, 5, 3, 5, 9, 3, 9, 0, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 5, 8, 5, 9, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 4, 11, 4, 5, 11, 5, 10, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 4, 11, 4, 5, 11, 5, 10, -1, -1, -1, -1 },
        { 11, 8, 4, 11, 4, 5, 11, 5, 10, 1, 9, 0, -1, -1, -1, -1 },
        { 11, 3, 1, 11, 1, 9, 11, 9, 4, 11, 4, 5, 11, 5, 10, -1 },
        { 11, 8, 4, 11, 4, 5, 11, 5, 1, 11, 1, 2, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 4, 11, 4, 5, 11, 5, 1, 11, 1, 2, -1 },
        { 11, 8, 4, 11, 4, 5, 11, 5, 9, 11, 9, 0, 11, 0, 2, -1 },
        { 11, 3, 2, 5, 9, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 5, 3, 5, 10, 3, 10, 2, -1, -1, -1, -1 },
        { 5, 10, 2, 5, 2, 0, 5, 0, 4, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 5, 3, 5, 10, 3, 10, 2, 1, 9, 0, -1 },
        { 5, 10, 2, 5, 2, 1, 5, 1, 9, 5, 9, 4, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 5, 3, 5, 1, -1, -1, -1, -1, -1, -1, -1 },
        { 5, 1, 0, 5, 0, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 4, 3, 4, 5, 3, 5, 9, 3, 9, 0, -1, -1, -1, -1 },
        { 5, 9, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 4, 11, 4, 9, 11, 9, 10, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 4, 11, 4, 9, 11, 9, 10, 8, 3, 0, -1, -1, -1, -1 },
        { 11, 7, 4, 11, 4, 0, 11, 0, 1, 11, 1, 10, -1, -1, -1, -1 },
        { 11, 7, 4, 11, 4, 8, 11, 8, 3, 11, 3, 1, 11, 1, 10, -1 },
        { 11, 7, 4, 11, 4, 9, 11, 9, 1, 11, 1, 2, -1, -1, -1, -1 },
        { 11, 7, 4, 11, 4, 9, 11, 9, 1, 11, 1, 2, 8, 3, 0, -1 },
        { 11, 7, 4, 11, 4, 0, 11, 0, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 7, 4, 11, 4, 8, 11, 8, 3, 11, 3, 2, -1, -1, -1, -1 },
        { 3, 7, 4, 3, 4, 9, 3, 9, 10, 3, 10, 2, -1, -1, -1, -1 },
        { 8, 7, 4, 8, 4, 9, 8, 9, 10, 8, 10, 2, 8, 2, 0, -1 },
        { 3, 7, 4, 3, 4, 0, 3, 0, 1, 3, 1, 10, 3, 10, 2, -1 },
        { 8, 7, 4, 1, 10, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 7, 4, 3, 4, 9, 3, 9, 1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 4, 8, 4, 9, 8, 9, 1, 8, 1, 0, -1, -1, -1, -1 },
        { 3, 7, 4, 3, 4, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 8, 7, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 9, 11, 9, 10, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 9, 11, 9, 10, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 0, 11, 0, 1, 11, 1, 10, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 1, 11, 1, 10, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 8, 9, 11, 9, 1, 11, 1, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 0, 11, 0, 9, 11, 9, 1, 11, 1, 2, -1, -1, -1, -1 },
        { 11, 8, 0, 11, 0, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 11, 3, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 9, 3, 9, 10, 3, 10, 2, -1, -1, -1, -1, -1, -1, -1 },
        { 9, 10, 2, 9, 2, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 0, 3, 0, 1, 3, 1, 10, 3, 10, 2, -1, -1, -1, -1 },
        { 1, 10, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 9, 3, 9, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 9, 1, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { 3, 8, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
    };

    private readonly SignedDistanceGrid grid;
    private readonly float isoLevel;
    private readonly bool parallel;
    private readonly object vertexLock = new object();
    private Dictionary<Coordinate3D, int> vertexIndices = new Dictionary<Coordinate3D, int>();
    private List<IntVector3> triangles = new List<IntVector3>();
    private FaceMesh result;

    /// <summary>Set from outside to stop a running <see cref="Build"/>.</summary>
    public bool IsCancelled;

    public bool StopRequested { get { return IsCancelled; } set { IsCancelled = value; } }

    public CellLookupTables(SignedDistanceGrid grid, float isoLevel, bool parallel)
    {
        this.grid = grid;
        this.isoLevel = isoLevel;
        this.parallel = parallel;
    }

    /// <summary>
    /// Cell size for a distance grid over a model of the given size. <paramref name="detail"/> is
    /// the resolution setting mapped to 0..100 (values outside are clamped): 0 puts 50 cells along
    /// the longest side, 100 puts 250.
    /// </summary>
    public static float ComputeThickness(Vector3 size, int detail)
    {
        int clamped = Math.Max(0, Math.Min(100, detail));
        float longest = Math.Max(size.X, Math.Max(size.Y, size.Z));
        return longest / (50f + 2f * clamped);
    }

    /// <summary>Extracts the iso surface of the whole grid (see <see cref="GetResult"/>).</summary>
    public void Build()
    {
        vertexIndices = new Dictionary<Coordinate3D, int>();
        triangles = new List<IntVector3>();
        result = null;
        int cellsX = grid.SizeX - 1, cellsY = grid.SizeY - 1, cellsZ = grid.SizeZ - 1;
        if (cellsX <= 0 || cellsY <= 0 || cellsZ <= 0 || grid.Distances == null)
        {
            result = ToMesh();
            return;
        }
        Action<int> slab = x =>
        {
            CubeCell cell = new CubeCell();
            Coordinate3D[] edgePoints = new Coordinate3D[12];
            List<IntVector3> local = new List<IntVector3>();
            for (int y = 0; y < cellsY && !IsCancelled; y++)
            {
                for (int z = 0; z < cellsZ; z++)
                {
                    FillCell(cell, x, y, z);
                    AddCellTriangles(cell, edgePoints, local);
                }
            }
            lock (vertexLock)
            {
                triangles.AddRange(local);
            }
        };
        if (parallel)
        {
            Parallel.For(0, cellsX, slab);
        }
        else
        {
            for (int x = 0; x < cellsX && !IsCancelled; x++)
            {
                slab(x);
            }
        }
        result = ToMesh();
    }

    /// <summary>The mesh made by the last <see cref="Build"/> (built on first use).</summary>
    public FaceMesh GetResult()
    {
        if (result == null)
        {
            Build();
        }
        return result;
    }

    /// <summary>The triangles of the iso surface inside one cell, as corner positions.</summary>
    public List<Triangle> Triangulate(CubeCell cell)
    {
        List<Triangle> list = new List<Triangle>();
        int cubeIndex = GetCubeIndex(cell);
        if (EdgeFlags[cubeIndex] == 0)
        {
            return list;
        }
        Coordinate3D[] edgePoints = new Coordinate3D[12];
        ComputeEdgePoints(cell, cubeIndex, edgePoints);
        for (int entry = 0; TriangleTable[cubeIndex, entry] != -1; entry += 3)
        {
            Vector3 a = (Vector3)edgePoints[TriangleTable[cubeIndex, entry]];
            Vector3 b = (Vector3)edgePoints[TriangleTable[cubeIndex, entry + 1]];
            Vector3 c = (Vector3)edgePoints[TriangleTable[cubeIndex, entry + 2]];
            list.Add(new Triangle(a, b, c, SKColors.White, Guid.Empty, list.Count));
        }
        return list;
    }

    private void FillCell(CubeCell cell, int x, int y, int z)
    {
        double size = grid.CellSize;
        double x0 = grid.GridStart.X + size * x, x1 = grid.GridStart.X + size * (x + 1);
        double y0 = grid.GridStart.Y + size * y, y1 = grid.GridStart.Y + size * (y + 1);
        double z0 = grid.GridStart.Z + size * z, z1 = grid.GridStart.Z + size * (z + 1);
        cell.Corners[0] = new Coordinate3D(x0, y0, z0);
        cell.Corners[1] = new Coordinate3D(x1, y0, z0);
        cell.Corners[2] = new Coordinate3D(x1, y0, z1);
        cell.Corners[3] = new Coordinate3D(x0, y0, z1);
        cell.Corners[4] = new Coordinate3D(x0, y1, z0);
        cell.Corners[5] = new Coordinate3D(x1, y1, z0);
        cell.Corners[6] = new Coordinate3D(x1, y1, z1);
        cell.Corners[7] = new Coordinate3D(x0, y1, z1);
        float[][][] d = grid.Distances;
        cell.Values[0] = d[x][y][z];
        cell.Values[1] = d[x + 1][y][z];
        cell.Values[2] = d[x + 1][y][z + 1];
        cell.Values[3] = d[x][y][z + 1];
        cell.Values[4] = d[x][y + 1][z];
        cell.Values[5] = d[x + 1][y + 1][z];
        cell.Values[6] = d[x + 1][y + 1][z + 1];
        cell.Values[7] = d[x][y + 1][z + 1];
    }

    private int GetCubeIndex(CubeCell cell)
    {
        int cubeIndex = 0;
        for (int corner = 0; corner < 8; corner++)
        {
            if (cell.Values[corner] < isoLevel)
            {
                cubeIndex |= 1 << corner;
            }
        }
        return cubeIndex;
    }

    private void ComputeEdgePoints(CubeCell cell, int cubeIndex, Coordinate3D[] edgePoints)
    {
        int flags = EdgeFlags[cubeIndex];
        for (int edge = 0; edge < 12; edge++)
        {
            if ((flags & (1 << edge)) != 0)
            {
                int a = EdgeCorners[edge, 0], b = EdgeCorners[edge, 1];
                edgePoints[edge] = InterpolateEdge(cell.Corners[a], cell.Corners[b], cell.Values[a], cell.Values[b]);
            }
        }
    }

    private void AddCellTriangles(CubeCell cell, Coordinate3D[] edgePoints, List<IntVector3> output)
    {
        int cubeIndex = GetCubeIndex(cell);
        if (EdgeFlags[cubeIndex] == 0)
        {
            return;
        }
        ComputeEdgePoints(cell, cubeIndex, edgePoints);
        for (int entry = 0; TriangleTable[cubeIndex, entry] != -1; entry += 3)
        {
            int a = GetVertexIndex(edgePoints[TriangleTable[cubeIndex, entry]]);
            int b = GetVertexIndex(edgePoints[TriangleTable[cubeIndex, entry + 1]]);
            int c = GetVertexIndex(edgePoints[TriangleTable[cubeIndex, entry + 2]]);
            // Interpolation can put two cut points on the same spot; such slivers are skipped.
            if (a != b && a != c && b != c)
            {
                output.Add(new IntVector3(a, b, c));
            }
        }
    }

    /// <summary>The point on the edge where the linear interpolation of the values meets the iso
    /// level, always computed from the lower value toward the higher one so that the two cells
    /// sharing an edge get exactly the same point.</summary>
    private Coordinate3D InterpolateEdge(Coordinate3D start, Coordinate3D end, double startValue, double endValue)
    {
        if (Math.Abs(startValue - endValue) < 1e-5)
        {
            return (start + end) * 0.5;
        }
        if (Math.Abs(isoLevel - startValue) < 1e-5)
        {
            return 0.999999 * start + 1e-6 * end;
        }
        if (Math.Abs(isoLevel - endValue) < 1e-5)
        {
            return 0.999999 * end + 1e-6 * start;
        }
        if (endValue < startValue)
        {
            Coordinate3D t = start;
            start = end;
            end = t;
            double v = startValue;
            startValue = endValue;
            endValue = v;
        }
        double fraction = (isoLevel - startValue) / (endValue - startValue);
        return start + fraction * (end - start);
    }

    /// <summary>Merges equal points and hands out consecutive vertex indices.</summary>
    private int GetVertexIndex(Coordinate3D point)
    {
        lock (vertexLock)
        {
            if (!vertexIndices.TryGetValue(point, out int index))
            {
                index = vertexIndices.Count;
                vertexIndices[point] = index;
            }
            return index;
        }
    }

    private FaceMesh ToMesh()
    {
        FaceMesh mesh = new FaceMesh(AppSettings.GetMeshCapacity(triangles.Count), AppSettings.GetMeshOptions());
        mesh.SetVertices(new Vector3[vertexIndices.Count]);
        foreach (KeyValuePair<Coordinate3D, int> entry in vertexIndices)
        {
            mesh.GetVertices()[entry.Value] = (Vector3)entry.Key;
        }
        mesh.SetTriangles(new Triangle2[triangles.Count]);
        mesh.PrepareTriangles();
        for (int i = 0; i < triangles.Count; i++)
        {
            mesh.GetTriangles()[i].VertexIndices[0] = triangles[i].X;
            mesh.GetTriangles()[i].VertexIndices[1] = triangles[i].Y;
            mesh.GetTriangles()[i].VertexIndices[2] = triangles[i].Z;
        }
        mesh.UpdateIndices();
        mesh.AssignNeighbors(60, 35, true);
        mesh.FinalizeMesh();
        return mesh;
    }
}
