/// <summary>Kind of a polygon in a nesting job.</summary>
public enum PolygonKind
{
    Outer = 0,
    Rectangle = 1,
    Part = 2,
    Sheet = 3,
}
