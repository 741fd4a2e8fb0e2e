/*
 * Mesh operations: vertex, face, edge and shell counts, a buffer acceptance check, optimizing,
 * adding segments and a validity check.
 */
#nullable enable
using System.Collections.Generic;

internal interface IMeshOperations
{
    int GetVertexCount();
    int GetFaceCount();
    int GetEdgeCount();
    int GetShellCount();
    bool Accepts(IMeshBuffer? buffer);
    void Optimize();
    void AddSegments(List<Point2D> points, Vector2 offset, IntPair range);
    bool IsValid();
}
