using System;
/// <summary>
/// Base of the shapes that query the triangle octree (box, sphere, beam, segment). A plain
/// Visitor is the empty shape: it contains and hits nothing, so every triangle is clear of it.
/// </summary>
public class Visitor
{
    /// <summary>True when <paramref name="point"/> lies in the shape.</summary>
    public virtual bool HitTest(Vector3 point) { return false; }

    /// <summary>True when the shape meets the box (the octree descends into it).</summary>
    public virtual bool HitTest(BoundingVolume box) { return false; }

    public virtual bool Contains(ref Vector3 point) { return HitTest(point); }

    /// <summary>True when the shape overlaps the triangle's extents.</summary>
    public virtual bool OverlapsTriangle(Extents triangle) { return false; }

    /// <summary>True when the triangle lies completely clear of the shape (not a hit).</summary>
    public virtual bool IsTriangleClear(MeshTriangle triangle) { return true; }

    /// <summary>Memberwise copy; subclasses copy their own fields on top.</summary>
    protected virtual Visitor CloneShallow() { return (Visitor)MemberwiseClone(); }

    /// <summary>Clears cached state; the base holds none.</summary>
    public virtual void Reset() { }
}
