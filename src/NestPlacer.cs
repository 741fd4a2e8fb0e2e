using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Finds the translation for Host that keeps it clear of Neighbors and closest to Anchor,
/// preferring spots where it also satisfies Contains with Target.
/// </summary>
internal sealed class NestPlacer
{
    public Placement Host;
    public Placement Target;
    public List<Placement> Neighbors;
    public Vector2 Anchor;
    public pelleria.NestOrigin Origin;
    public float Spacing;
    public NestPlacer(Placement host, List<Placement> neighbors, Placement target, pelleria.NestOrigin origin, float spacing)
    {
        this.Neighbors = neighbors;
        this.Host = host;
        // Host starts from the zero position so offsets from earlier placements do not carry over.
        this.Host.MoveCenterTo(Vector2.Zero2);
        this.Target = target;
        this.Spacing = spacing;
        this.Origin = origin;
        // The anchor is either the target's CenterPoint or one of its CornerPoints points, using indices 0 to 3 in
        // the order LeftBottom, BottomRight, RightTop, TopLeft. Any other origin leaves it at
        // zero.
        if (origin == pelleria.NestOrigin.Center)
        {
            this.Anchor = target.CenterPoint;
        }
        else if (origin == pelleria.NestOrigin.LeftBottom)
        {
            this.Anchor = target.CornerPoints[0];
        }
        else if (origin == pelleria.NestOrigin.BottomRight)
        {
            this.Anchor = target.CornerPoints[1];
        }
        else if (origin == pelleria.NestOrigin.RightTop)
        {
            this.Anchor = target.CornerPoints[2];
        }
        else if (origin == pelleria.NestOrigin.TopLeft)
        {
            this.Anchor = target.CornerPoints[3];
        }
    }

    public Vector2 ComputeOrigin()
    {
        Vector2 translation = Vector2.Zero2;
        if (this.Origin == pelleria.NestOrigin.Center)
        {
            // Uses the same origin-to-index mapping as the constructor, so both must be kept in
            // step.
            translation = Host.MoveCenterTo(Anchor);
        }
        else if (this.Origin == pelleria.NestOrigin.LeftBottom)
        {
            translation = Host.GetAnchor(Anchor, 0);
        }
        else if (this.Origin == pelleria.NestOrigin.BottomRight)
        {
            translation = Host.GetAnchor(Anchor, 1);
        }
        else if (this.Origin == pelleria.NestOrigin.RightTop)
        {
            translation = Host.GetAnchor(Anchor, 2);
        }
        else if (this.Origin == pelleria.NestOrigin.TopLeft)
        {
            translation = Host.GetAnchor(Anchor, 3);
        }
        return translation;
    }

    /// <summary>
    /// Find the translation that places the host beside its neighbors, nearest to the anchor.
    /// </summary>
    /// <returns></returns>
    public Vector2 Place()
    {
        // Spacing is applied before any test, so every overlap check below includes it.
        this.Host.Inflate(this.Spacing);
        Vector2 translation = this.ComputeOrigin();
        // With no neighbors, or none touching the start spot at a 1E-3 tolerance, the start spot
        // is used as is.
        if (this.Neighbors.Count == 0) { return translation; }
        if (this.Neighbors.Where((Placement other) => other.OverlapsWithMargin(Host, 1E-3F)).Count() == 0) { return translation; }
        float bestDistance = float.MaxValue; Vector2 bestCenter = new Vector2(float.MaxValue); var found = false;
        float fallbackDistance = float.MaxValue; Vector2 fallbackCenter = new Vector2(float.MaxValue); var fallbackFound = false;
        foreach (Placement neighbor in this.Neighbors)
        {
            var points = new List<Vector2>();
            points.AddRange(neighbor.CornerPoints);
            points.AddRange(neighbor.MidPoints);
            foreach (Vector2 p in points)
            {
                // Tries each Host corner at every CornerPoints and MidPoints point of every neighbor; the number
                // of trials grows with neighbors times points times corners.
                for (int corner = 0; corner < this.Host.CornerPoints.Count; corner++) { this.Host.GetAnchor(p, corner);
                    if (this.Neighbors.Where((Placement other) => other.OverlapsWithMargin(Host, 1E-3F)).Count() == 0)
                    {
                        // Spots that pass Contains win over those that fail; the failing ones are kept
                        // only as a fallback.
                        if (this.Host.Contains(this.Target))
                        {
                            var offset = this.Anchor - this.Host.CenterPoint;
                            var distance = offset.Length();
                            if (distance < bestDistance) { bestDistance = distance; found = true; bestCenter = this.Host.CenterPoint; }
                        }
                        else
                        {
                            var offset = this.Anchor - this.Host.CenterPoint;
                            var distance = offset.Length();
                            if (distance < fallbackDistance) { fallbackDistance = distance; fallbackFound = true; fallbackCenter = this.Host.CenterPoint; }
                        }
                    }
                }
            }
        }

        // If no spot is free of overlap, translation keeps the ComputeOrigin value.
        if (found)
        {
            translation = new Vector2(bestCenter.X, bestCenter.Y);
        }
        else if (fallbackFound)
        {
            translation = new Vector2(fallbackCenter.X, fallbackCenter.Y);
        }
        // Host is reset and then moved once, so it ends at the returned translation.
        this.Host.MoveCenterTo(Vector2.Zero2);
        this.Host.Translate(translation);
        return translation;
    }
}
