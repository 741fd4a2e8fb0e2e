/*
 * Kinds of mesh defect, with Unknown as the zero value.
 */
#nullable enable
internal enum MeshDefect
{
    Unknown,    NakedEdge,    PlanarHole,    NonPlanarHole,    NonManifoldEdge,    IntersectingFace,    InvertedNormal,    DegenerateFace,    DuplicateFace,    DisjointParts
}
