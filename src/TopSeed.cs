/// <summary>
/// A support point of the large lattice that sits too low for the lattice: it gets a single pole
/// instead. Position is the point on the part, Normal the surface normal there. Fields, because
/// the lattice passes them by reference.
/// </summary>
internal sealed class TopSeed
{
    public Vector33 Position;

    public Vector33 Normal;

    public TopSeed(Vector33 position, Vector33 normal)
    {
        Position = position;
        Normal = normal;
    }
}
