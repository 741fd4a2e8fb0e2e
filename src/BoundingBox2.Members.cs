using System;
using System.Collections.Generic;
using FCore.pelleria;

/// <summary>
/// Size, centre, corners, anchors, containment and in-place edits of a <see cref="BoundingBox2"/>,
/// under the names other parts of the program use for them.
/// </summary>
public sealed partial class BoundingBox2 {
    /// <summary>Max minus min on every axis.</summary>
    public Vector3 GetSize() => new Vector3(max.X - min.X, max.Y - min.Y, max.Z - min.Z);

    /// <summary>Middle of the box.</summary>
    public Vector3 GetCenter() => new Vector3((min.X + max.X) * 0.5f, (min.Y + max.Y) * 0.5f, (min.Z + max.Z) * 0.5f);
    public Vector3 GetCenterPoint() => GetCenter();
    public Vector3 Center() => GetCenter();
    public Vector3 GetOrigin() => GetMin();

    /// <summary>The diagonal from min to max, as a vector.</summary>
    public Vector3 Diagonal() => GetSize();

    // The four corners of the bottom face, going round: (minX,minY), (maxX,minY), (maxX,maxY), (minX,maxY).
    public Vector3 GetBottomCorner1() => new Vector3(min.X, min.Y, min.Z);
    public Vector3 GetBottomCorner2() => new Vector3(max.X, min.Y, min.Z);
    public Vector3 GetBottomCorner3() => new Vector3(max.X, max.Y, min.Z);
    public Vector3 GetBottomCorner4() => new Vector3(min.X, max.Y, min.Z);

    /// <summary>The four bottom corners in order round the box, so corner i and (i+1)%4 make an edge.</summary>
    public Vector3[] GetBottomCorners() => new[] { GetBottomCorner1(), GetBottomCorner2(), GetBottomCorner3(), GetBottomCorner4() };

    /// <summary>The footprint as a closed XY polygon (four corners, counter-clockwise).</summary>
    public List<Vector2> ToPolygon() => new List<Vector2> {
        new Vector2(min.X, min.Y), new Vector2(max.X, min.Y), new Vector2(max.X, max.Y), new Vector2(min.X, max.Y)
    };

    /// <summary>The XY footprint as a 2D box.</summary>
    public BoundingBox3 ToBox() => new BoundingBox3(new Vector2(min.X, min.Y), new Vector2(max.X, max.Y));

    /// <summary>
    /// The point named by <paramref name="location"/>: each axis takes its min, centre or max, in the
    /// enum's order (X slowest, Z fastest).
    /// </summary>
    public Vector3 GetAnchor(BoundingBoxSideLocation location) {
        int value = (int)location;
        return new Vector3(Pick(min.X, max.X, value / 9 % 3), Pick(min.Y, max.Y, value / 3 % 3), Pick(min.Z, max.Z, value % 3));
    }

    private static float Pick(float low, float high, int which) {
        if (which == 0)
            return low;
        if (which == 1)
            return (low + high) * 0.5f;
        return high;
    }

    /// <summary>True when the point lies inside or on the box.</summary>
    public bool ContainsPoint(Vector3 point) {
        return point.X >= min.X && point.X <= max.X && point.Y >= min.Y && point.Y <= max.Y && point.Z >= min.Z && point.Z <= max.Z;
    }

    /// <summary>True when the other box lies wholly inside or on this one.</summary>
    public bool ContainsBox(BoundingBox2 other) {
        if (other == null)
            return false;
        return ContainsPoint(other.GetMin()) && ContainsPoint(other.GetMax());
    }

    /// <summary>Grows this box to also hold <paramref name="other"/>.</summary>
    public void Merge(BoundingBox2 other) {
        if (other == null)
            return;
        min = Vector3.ComponentMin(min, other.GetMin());
        max = Vector3.ComponentMax(max, other.GetMax());
    }

    /// <summary>Moves every side outward by <paramref name="margin"/>.</summary>
    public void Grow(float margin) => Expand(margin, margin, margin);

    /// <summary>Moves the X, Y and Z sides outward by the given amounts (inward when negative).</summary>
    public void Expand(float x, float y, float z) {
        min = new Vector3(min.X - x, min.Y - y, min.Z - z);
        max = new Vector3(max.X + x, max.Y + y, max.Z + z);
    }

    public void Extend(float x, float y, float z) => Expand(x, y, z);

    /// <summary>Scales the box about <paramref name="origin"/>, keeping min below max.</summary>
    public void ScaleAbout(float x, float y, float z, Vector3 origin) {
        Vector3 a = new Vector3(origin.X + (min.X - origin.X) * x, origin.Y + (min.Y - origin.Y) * y, origin.Z + (min.Z - origin.Z) * z);
        Vector3 b = new Vector3(origin.X + (max.X - origin.X) * x, origin.Y + (max.Y - origin.Y) * y, origin.Z + (max.Z - origin.Z) * z);
        min = Vector3.ComponentMin(a, b);
        max = Vector3.ComponentMax(a, b);
    }

    /// <summary>Moves the box by <paramref name="offset"/>.</summary>
    public void Translate(Vector3 offset) {
        min = new Vector3(min.X + offset.X, min.Y + offset.Y, min.Z + offset.Z);
        max = new Vector3(max.X + offset.X, max.Y + offset.Y, max.Z + offset.Z);
    }

    /// <summary>Replaces the box by the axis-aligned box around its eight transformed corners.</summary>
    public void TransformBy(Matrix4 transform) {
        Vector3 low = new Vector3(float.MaxValue), high = new Vector3(float.MinValue);
        for (int i = 0; i < 8; i++) {
            Vector3 corner = new Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
            Vector3 moved = Vector3.TransformPosition(corner, transform);
            low = Vector3.ComponentMin(low, moved);
            high = Vector3.ComponentMax(high, moved);
        }
        min = low;
        max = high;
    }

    /// <summary>A separate box with the same corners.</summary>
    public BoundingBox2 Copy() => new BoundingBox2(min, max);

    /// <summary>Collapses the box to the origin.</summary>
    public void CollapseToOrigin() {
        min = new Vector3(0f, 0f, 0f);
        max = new Vector3(0f, 0f, 0f);
    }

    public void Include(BoundingBox2 other) => Merge(other);
}
