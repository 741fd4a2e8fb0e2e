/// <summary>
/// A neighbour pillar a lattice split pillar could be braced to: Pillar is the neighbour, Score the
/// number of zig-zag brace steps that fit both pillars (the score), Distance the horizontal distance
/// between them (each brace step drops by it, giving 45 degrees).
/// </summary>
internal sealed class BraceCandidate
{
    public IIdentifiedItem Pillar;

    public int Score;

    public float Distance;

    public BraceCandidate(IIdentifiedItem pillar, int hits, float distance)
    {
        Pillar = pillar;
        Score = hits;
        Distance = distance;
    }
}
