/// <summary>
/// Stores a segment from a node to a target with length and weight; Rise is the target's height
/// above the node, else zero.
/// </summary>
public sealed class SlopeSegment
{
    public Node Origin;
    public float Length;
    public Vector33 Target;
    public float Rise;
    public float Weight;
    public SlopeSegment(Node origin, float length, Vector33 target, float weight)
    {
        Length = length;
        Origin = origin;
        Target = target;
        Weight = weight;
        if (target.Z > origin.ResolvedPosition.Z) Rise = target.Z - origin.ResolvedPosition.Z;
    }
}
