/// <summary>
/// Evaluates a cubic Bezier curve defined by four public points, giving positions, unit tangent
/// directions and an approximate length.
/// </summary>
sealed class BezierCurve {
        public Vector3 StartPoint;
        public Vector3 ControlPoint1;
        public Vector3 ControlPoint2;
        public Vector3 EndPoint;
        public BezierCurve(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end) { StartPoint = start; ControlPoint1 = control1; ControlPoint2 = control2; EndPoint = end; }
        /// <summary>
        /// These are the Bernstein weights. At t = 0.5 they are 0.125, 0.375, 0.375 and 0.125, so
        /// the point is pulled evenly toward both control points.
        /// </summary>
        public Vector3 PointAt(float t) { float w1 = default, w2 = default; var u = 1f - t; var w0 = u * u * u; var c1 = 3f * u * u * t; w1 = c1; var c2 = 3f * u * t * t; w2 = c2; var w3 = t * t * t; var point = w0 * StartPoint + w1 * ControlPoint1 + w2 * ControlPoint2 + w3 * EndPoint; return point; }
        public Vector3 TangentAt(float t) { float w1 = default, w2 = default; var u = 1f - t; var w0 = 3f * u * u; var c1 = 6f * u * t; w1 = c1; var c2 = 3f * t * t; w2 = c2; var tangent = (w0 * (ControlPoint1 - StartPoint) + w1 * (ControlPoint2 - ControlPoint1) + w2 * (EndPoint - ControlPoint2)).Normalized(); return tangent; }
        /// <summary>
        /// Sums straight chords between samples at t = 1/segments, 2/segments, and so on up to 1;
        /// with segments 4 it measures from StartPoint through t 0.25, 0.5, 0.75 and 1. Zero or
        /// negative segments skip the loop and return 0.
        /// </summary>
        public float ArcLength(int segments) { int i; float length = 0f; Vector3 current, previous; var step = 1f / segments; previous = StartPoint; current = Vector3.Zero2; for (i = 1; i <= segments; i++) { var t = i * step; current = PointAt(t); length += (current - previous).Length(); previous = current; }return length; }
    }
