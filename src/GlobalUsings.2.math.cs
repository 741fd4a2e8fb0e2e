// Names of the math part that are one type with another (same members, used the same way).
global using Vector33 = Vector3;
global using Matrix42 = Matrix4;
global using Vector22 = Vector2;
global using Vector2F = Vector2;
global using dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd = Vector2;
global using dje_zDK2NMMRA8SAUC7ABLUTV5F5PHKJA_ejd = Vector4;
global using Matrix3x3 = Matrix32;
global using Matrix3 = Matrix32;
global using DoublePoint = Point2D;
global using Vector2D = Vector2;
global using Plane = Vector4;
global using CellState = PointLocation;
global using Point3D2 = Coordinate3D;
global using DoubleRotation = Rotation3;
