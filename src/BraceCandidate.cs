/// <summary>
/// A neighbour pillar a lattice split pillar could be braced to: ajta is the neighbour, ajsz the
/// number of zig-zag brace steps that fit both pillars (the score), ajtb the horizontal distance
/// between them (each brace step drops by it, giving 45 degrees).
/// </summary>
internal sealed class BraceCandidate
{
    public IIdentifiedItem ajta;

    public int ajsz;

    public float ajtb;

    public BraceCandidate(IIdentifiedItem pillar, int hits, float distance)
    {
        ajta = pillar;
        ajsz = hits;
        ajtb = distance;
    }
}
