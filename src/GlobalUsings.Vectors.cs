// Vector and matrix names that are one type with another (same members, used the same way).
global using Vector33 = Vector3;
global using Matrix42 = Matrix4;
global using Vector22 = Vector2;
global using Vector2F = Vector2;
global using Vector2D = Vector2;
global using Plane = Vector4;
// Small 2D float pairs used as points, sizes, directions and curve profile points.
global using FloatPoint = Vector2;
global using Point2F = Vector2;
global using DPointF = Vector2;
global using PointF2D = Vector2;
global using CurvePoint = Vector2;
global using Direction2D = Vector2;
global using DoubleSize = Vector2;
global using XYZ = Vector2;
global using ThicknessPoint = Vector2;
global using Size2 = Vector2;
global using Vector3F = Vector2;
global using MachineSize = Vector2;
global using PointFloat = Vector2;
// 3D float points under other names.
global using PointSource = Vector3;
global using Vector3D = Vector3;
