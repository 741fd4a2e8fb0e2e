// Math type names that are one type with another (same members, used the same way):
// double-precision points and the 3x3 matrix.
global using Matrix3x3 = Matrix32;
global using Matrix3 = Matrix32;
global using DoublePoint = Point2D;
global using Point3D2 = Coordinate3D;
global using DoubleRotation = Rotation3;
