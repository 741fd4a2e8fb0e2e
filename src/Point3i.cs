/*
 * Three integer coordinates, X, Y and Z.
 */
#nullable enable
internal struct Point3i
{
    public int X;
    public int Y;
    public int Z;
}
