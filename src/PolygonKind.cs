/// <summary>Kind of a polygon in a nesting job.</summary>
public enum PolygonKind
{
    Outer = 0,
    Rectangle = 1,
    /// <summary>A part (Profiler2's name): others are kept outside it, as NfpBuilder reads Outer.</summary>
    Part = Outer,
    /// <summary>The sheet (Profiler2's name, always the plate rectangle): parts fit inside it, as NfpBuilder reads Rectangle.</summary>
    Sheet = Rectangle,
}
