/// <summary>
/// Cross-section of a column the support column designer builds; the hollow shapes can be bridged
/// and closed at their ends. TipShape is the small ring at the tip.
/// </summary>
public enum EyewearColumnShape
{
    Cylinder,
    CylinderHollow,
    Convex,
    ConvexHollow,
    TipShape
}
