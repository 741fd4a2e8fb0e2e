/*
 * Holds a triangle given by three vertices, together with a Direction, anchor, pivot and reference
 * points, a mask, an index and a score that the constructor sets to -1. Translate moves every
 * stored point by the same offset. FindClosestPoint projects a point through an AxiralleToor built
 * from Direction and the first vertex. If ContainsPoint rejects the projection, it falls back to
 * the nearest point on the three edges. RaycastDistance intersects a ray through an AxiralleToor
 * built from Reference and keeps the hit only if ContainsPoint accepts it.
 */
using System;

/// <summary>
/// Copies of this struct share the same Vertices array, so Translate on a copy moves the shared
/// vertices while the original's Anchor, Pivot and Reference stay where they were.
/// </summary>
public struct NodeBase
{
    public Vector3 Anchor;
    public Vector3 Pivot;
    public Vector3[] Vertices;
    public Vector3 Reference;
    public uint Mask;
    public int Index;
    public Vector3 Direction;
    /// <summary>
    /// default(NodeBase) leaves score at 0 and Vertices null; only the constructor sets -1 and
    /// allocates three vertices.
    /// </summary>
    float score;
    public NodeBase(Vector3 anchor, Vector3 pivot, int index, Vector3 reference, uint mask, Vector3 direction, Vector3 vertex0, Vector3 vertex1, Vector3 vertex2) 
    {
        Anchor = anchor;
        Pivot = pivot;
        Index = index;
        Reference = reference;
        Mask = mask;
        Direction = direction;
        
        Vertices = new Vector3[3];
        Vertices[0] = vertex0;
        Vertices[1] = vertex1;
        Vertices[2] = vertex2;
       SetScore(-1);
    }
    public float GetScore() 
    {
        return score;
    }
    public void SetScore(float value) 
    {
        score = value;
    }
    public void Translate(Vector3 offset) 
    {
        Pivot = Pivot + offset;
        Anchor = Anchor + offset;
        Reference = Reference + offset;
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vertices[i] = Vertices[i] + offset;
        }
    }
    public Vector3 FindClosestPoint(Vector3 point) 
    {
        var projector = new AxiralleToor(Direction, Vertices[0]);
        var projected = projector.ProjectPoint(point);

        // b/c of having no thickness, point might not be inside triangle
        if(ContainsPoint(projected)) 
        {
            return projected;
        }

        var edge0 = new ArrowLine(Vertices[0], Vertices[1], SkiaSharp.SKColors.Purple, null, 1f, false, false);
        var edge1 = new ArrowLine(Vertices[1], Vertices[2], SkiaSharp.SKColors.Purple, null, 1f, false, false);
        var edge2 = new ArrowLine(Vertices[2], Vertices[0], SkiaSharp.SKColors.Purple, null, 1f, false, false);

        var closest0 = edge0.ClosestPoint(projected);
        var closest1 = edge1.ClosestPoint(projected);
        var closest2 = edge2.ClosestPoint(projected);
        float dist0, dist1, dist2;
        // Squared lengths keep the same order as true distances, so no square root is needed.
        var diff = (projected - closest0);
        dist0 = diff.LengthSquared();
        diff = (projected - closest1);
        dist1 = diff.LengthSquared();
        diff = (projected - closest2);
        dist2 = diff.LengthSquared();
        // Edge0 wins only when it is strictly closer than both others; otherwise edge1 wins if it
        // is no farther than either, and edge2 wins in all remaining cases. For example, distances
        // 1, 1, 4 return closest1, and 1, 3, 1 return closest2.
        if (dist0 < dist1)
        {
            if (dist0 < dist2)
            {
                return closest0;
            }
        }
        if (dist1 <= dist0 && dist1 <= dist2) 
        {
            return closest1;
        }
        return closest2;
    }
    /// <summary>
    /// b, c and d point from the point to the vertices, and the point is inside when the three
    /// cross products face the same way. For example, with the triangle (0,0,0),(1,0,0),(0,1,0),
    /// the point (0.25,0.25,0) gives +z for all three and returns true. The point (1,1,0) gives
    /// uab=(0,0,-1) and vbc=(0,0,1), so their Dot is negative and it returns false.
    /// </summary>
    public bool ContainsPoint(Vector3 point) 
    {
        var b = Vertices[0] - point;
        var c = Vertices[1] - point;
        var d = Vertices[2] - point;

        var uab = Vector3.Cross(c,d);
        var vbc = Vector3.Cross(d,b);
        var wca = Vector3.Cross(b,c);

        // A zero Cross result is checked against the edge of the two vertices it was built from.
        // Only the first zero found, in the order wca, uab, vbc, decides.
        if (wca == Vector3.Zero2) 
        {
            var line = new ArrowLine(Vertices[0], Vertices[1], SkiaSharp.SKColors.Red, null, 1f, false, false);
            // degenerates
            if(line.ProjectsOntoSegment(point)) 
            {
                return true;
            }
            return false;
        }

        if(uab == Vector3.Zero2) 
        {
            var line = new ArrowLine(Vertices[1], Vertices[2], SkiaSharp.SKColors.Red, null, 1f, false, false);
            if(line.ProjectsOntoSegment(point)) 
            {
                return true;
            }
            return false;
        }

        if(vbc == Vector3.Zero2) 
        {
            var line = new ArrowLine(Vertices[0], Vertices[2], SkiaSharp.SKColors.Red, null, 1f, false, false);
            if(line.ProjectsOntoSegment(point)) 
            {
                return true;
            }
            return false;
        }


        // A zero Dot result counts as inside, so points on an edge are accepted.
        if (Vector3.Dot(uab, vbc) < 0) 
        {
            return false;
        }
        if (Vector3.Dot(uab, wca) < 0) 
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Returns -1 when IntersectLine gives a negative distance or when the hit point found by
    /// stepping along the ray fails ContainsPoint; otherwise it returns that distance.
    /// </summary>
    public float RaycastDistance(Ray ray) 
    {
        var projector = new AxiralleToor(Direction, Reference);
        var distance = projector.IntersectLine(ray);
        if (distance < 0) 
        {
            return -1;
        }
        var hit = ray.StepFrom(distance);

        if (ContainsPoint(hit)) 
        {
            return distance;
        }
        return -1;
    }

}
