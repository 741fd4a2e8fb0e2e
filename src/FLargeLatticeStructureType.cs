/// <summary>
/// Bracing of the large lattice support (FSupportLargeLatticeSettings.StructureType). Heavier adds
/// the middle diagonals; Full adds a braced centre column as well. Written to files as an int.
/// </summary>
public enum FLargeLatticeStructureType
{
    Heavier,
    Full
}
