/*
 * Holds static geometry steps. FilterOccluded lets each unmarked node claim nearby children that
 * rise steeply above it, and returns only the nodes that were never claimed. Integrate moves a
 * point one step along a direction whose downward slope is either set from a given angle or
 * steepened to a scene-wide minimum.
 */
using System.Linq;
internal class GeometryHelpers
{
    public static System.Collections.Generic.List<Node> FilterOccluded(System.Collections.Generic.List<Node> nodes, FCore.pelleria.SupportProfile profile)
    {
        if (nodes.Count < 1)
            return nodes;
        Node node;
        // Reach is five times the mean Scale, so scales 1 and 3 give 10. The distance test
        // compares squared lengths against 100 to avoid square roots.
        float reach = nodes.Average(r => r.Scale) * 5;
        float reachSquared = reach * reach;
        for (int ie = 0; ie < nodes.Count; ++ie)
        {
            node = nodes[ie];
            if (node.IsMarked)
                continue;
            foreach (Node child in node.ChildNodes)
            {
                // Skips children that are already claimed, that hold links of their own, or that
                // sit below the parent's resolved height.
                if (child.IsMarked || child.LinkedNodes.Count > 0 || child.Position.Z < node.ResolvedPosition.Z)
                    continue;
                if (!((node.ResolvedPosition - child.ResolvedPosition).LengthSquared() < reachSquared))
                    continue;
                float height = child.Position.Z - node.ResolvedPosition.Z;
                float distance = (child.Position.Xy() - node.ResolvedPosition.Xy()).Length();
                // This is the elevation from parent to child in degrees. A height of 1 over a
                // horizontal distance of 1 gives 45, and the child is claimed only if that is at
                // least the critical angle.
                if (MathUtil.RadToDeg * (float)System.Math.Atan(height / distance) < profile.CriticalAngle)
                    continue;
                child.IsMarked = true;
                node.LinkedNodes.Add(child);
            }
        }
        // A node claimed earlier in the loop is skipped as a parent and is dropped here.
        return nodes.Where(r => !r.IsMarked).ToList();
    }

    public static Vector33 Integrate(ref Vector33 direction, ref Vector33 origin, float step, bool useAngle, float angle)
    {
        Vector33 result = direction;
        if (useAngle)
        {
            // A zero angle means straight down.
            if (angle == 0.0f)
                result = -Vector33.UnitZ;
            else
            {
                // A near-vertical direction gets X = 0.5, so the horizontal length used below is
                // not close to zero.
                if (System.Math.Abs(result.X) < 0.01f && System.Math.Abs(result.Y) < 0.01f)
                    result.X = 0.5f;
                // The angle is measured from vertical: with angle 45 and a horizontal length of 1,
                // Z becomes -1.
                result.Z = -result.Xy().Length() / MathUtil.TanDegrees(angle);
            }
        }
        else
        {
            double horizontal = result.Xy().Length(), slope = 0;
            // The slope is measured downward from horizontal, so a level or upward direction keeps
            // slope 0.
            if (result.Z <= 0)
                slope = System.Math.Atan(System.Math.Abs(result.Z) / horizontal) * MathUtil.RadToDeg;
            // With a critical angle of 40, the minimum is 45, and a direction sloping 30 degrees
            // is bent down to 45.
            float minimum = MathUtil.Clamp(SceneState.GetCriticalAngle() + 5, 0, 90);
            if (slope < minimum)
                result.Z = (float)(-1f * System.Math.Tan(MathUtil.DegToRad * minimum) * horizontal);
        }
        // Normalizing makes step the exact distance moved from origin.
        result.Normalize();
        return origin + result * step;
    }
}
