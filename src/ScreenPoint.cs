public partial struct ScreenPoint {
    public int TriangleRef;
    public int PointRef;
    /// <summary>
    /// Stores both indices as given, with no range check.
    /// </summary>
    public ScreenPoint(int i1, int i2) {
        TriangleRef = i1;
        PointRef = i2;
    }
}
