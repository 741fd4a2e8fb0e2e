/// <summary>
/// Joins two ValueBand ends with a weight and a thickness, all kept in public mutable fields.
/// </summary>
public sealed class CurveEdge {
        public float Weight;
        public ValueBand From;
        public ValueBand To;
        public float Thickness;
        public CurveEdge(ValueBand from, ValueBand to, float weight, float thickness) { Weight = weight; From = from; To = to; Thickness = thickness; }
    }
