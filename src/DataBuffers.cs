/// <summary>
/// Holds two arrays preallocated with eight slots each, one of points and one of doubles.
/// </summary>
internal sealed class DataBuffers {
    public Point3D2[] Entries = new Point3D2[8];
    public double[] Weights = new double[8];
}
