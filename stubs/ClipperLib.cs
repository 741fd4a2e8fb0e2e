// Stand-in for ClipperLib (Clipper 1 / 6.x by Angus Johnson), which no package registry serves.
// A thin adapter over Clipper2 1.5.4 (namespace Clipper2Lib): the same polygon clipping and
// offsetting with the Clipper 1 names the program calls (IntPoint, List<List<IntPoint>> paths,
// Clipper.AddPath(s)/Execute/CleanPolygons/Area/MinkowskiDiff, ClipperOffset, the tt/pft/jt/et enums).
// Differences from Clipper 1: one fill rule is used for subject and clip (the subject's);
// CleanPolygons is Clipper2's SimplifyPaths with the same distance.
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint : System.IEquatable<IntPoint>
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        /// <summary>Rounds to the nearest integer, as Clipper 1 does.</summary>
        public IntPoint(double x, double y)
        {
            X = (long)System.Math.Round(x);
            Y = (long)System.Math.Round(y);
        }

        public IntPoint(IntPoint pt)
        {
            X = pt.X;
            Y = pt.Y;
        }

        public static bool operator ==(IntPoint a, IntPoint b) => a.X == b.X && a.Y == b.Y;

        public static bool operator !=(IntPoint a, IntPoint b) => !(a == b);

        public bool Equals(IntPoint other) => this == other;

        public override bool Equals(object obj) => obj is IntPoint other && this == other;

        public override int GetHashCode() => X.GetHashCode() * 31 + Y.GetHashCode();

        public override string ToString() => X + "," + Y;
    }

    public enum PolyType { ptSubject, ptClip }

    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }

    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    public enum JoinType { jtSquare, jtRound, jtMiter }

    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound }

    internal static class ClipperLibConvert
    {
        public static C2.Path64 ToPath64(List<IntPoint> path)
        {
            C2.Path64 result = new C2.Path64(path.Count);
            foreach (IntPoint p in path)
            {
                result.Add(new C2.Point64(p.X, p.Y));
            }
            return result;
        }

        public static C2.Paths64 ToPaths64(List<List<IntPoint>> paths)
        {
            C2.Paths64 result = new C2.Paths64(paths.Count);
            foreach (List<IntPoint> path in paths)
            {
                result.Add(ToPath64(path));
            }
            return result;
        }

        public static List<IntPoint> FromPath64(C2.Path64 path)
        {
            List<IntPoint> result = new List<IntPoint>(path.Count);
            foreach (C2.Point64 p in path)
            {
                result.Add(new IntPoint(p.X, p.Y));
            }
            return result;
        }

        public static void FromPaths64(C2.Paths64 paths, List<List<IntPoint>> into)
        {
            into.Clear();
            foreach (C2.Path64 path in paths)
            {
                into.Add(FromPath64(path));
            }
        }

        public static List<List<IntPoint>> FromPaths64(C2.Paths64 paths)
        {
            List<List<IntPoint>> result = new List<List<IntPoint>>(paths.Count);
            FromPaths64(paths, result);
            return result;
        }

        public static C2.FillRule Fill(PolyFillType fill)
        {
            switch (fill)
            {
                case PolyFillType.pftEvenOdd: return C2.FillRule.EvenOdd;
                case PolyFillType.pftPositive: return C2.FillRule.Positive;
                case PolyFillType.pftNegative: return C2.FillRule.Negative;
                default: return C2.FillRule.NonZero;
            }
        }

        public static C2.ClipType Clip(ClipType type)
        {
            switch (type)
            {
                case ClipType.ctIntersection: return C2.ClipType.Intersection;
                case ClipType.ctUnion: return C2.ClipType.Union;
                case ClipType.ctDifference: return C2.ClipType.Difference;
                default: return C2.ClipType.Xor;
            }
        }

        public static C2.JoinType Join(JoinType type)
        {
            switch (type)
            {
                case JoinType.jtSquare: return C2.JoinType.Square;
                case JoinType.jtRound: return C2.JoinType.Round;
                default: return C2.JoinType.Miter;
            }
        }

        public static C2.EndType End(EndType type)
        {
            switch (type)
            {
                case EndType.etClosedPolygon: return C2.EndType.Polygon;
                case EndType.etClosedLine: return C2.EndType.Joined;
                case EndType.etOpenSquare: return C2.EndType.Square;
                case EndType.etOpenRound: return C2.EndType.Round;
                default: return C2.EndType.Butt;
            }
        }
    }

    /// <summary>Boolean operations on integer polygons.</summary>
    public class Clipper
    {
        private readonly C2.Clipper64 clipper = new C2.Clipper64();

        public Clipper()
        {
        }

        /// <summary>Clipper 1's init options (reverse solution, strictly simple...) are not used.</summary>
        public Clipper(int initOptions)
        {
        }

        public bool AddPath(List<IntPoint> path, PolyType type, bool closed)
        {
            if (path == null || path.Count < (closed ? 3 : 2))
            {
                return false;
            }
            C2.Path64 p64 = ClipperLibConvert.ToPath64(path);
            if (type == PolyType.ptClip)
            {
                clipper.AddClip(p64);
            }
            else if (closed)
            {
                clipper.AddSubject(p64);
            }
            else
            {
                clipper.AddOpenSubject(p64);
            }
            return true;
        }

        public bool AddPaths(List<List<IntPoint>> paths, PolyType type, bool closed)
        {
            bool added = false;
            foreach (List<IntPoint> path in paths)
            {
                added |= AddPath(path, type, closed);
            }
            return added;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            C2.Paths64 closed = new C2.Paths64();
            bool ok = clipper.Execute(ClipperLibConvert.Clip(clipType), ClipperLibConvert.Fill(subjFillType), closed);
            ClipperLibConvert.FromPaths64(closed, solution);
            return ok;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution)
        {
            return Execute(clipType, solution, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
        }

        public void Clear() => clipper.Clear();

        /// <summary>Signed area: positive for counter-clockwise paths.</summary>
        public static double Area(List<IntPoint> poly) => C2.Clipper.Area(ClipperLibConvert.ToPath64(poly));

        /// <summary>Drops vertices closer than distance to their neighbours or to the line through them.</summary>
        public static List<List<IntPoint>> CleanPolygons(List<List<IntPoint>> polys, double distance = 1.415)
        {
            C2.Paths64 simplified = C2.Clipper.SimplifyPaths(ClipperLibConvert.ToPaths64(polys), distance, true);
            List<List<IntPoint>> result = ClipperLibConvert.FromPaths64(simplified);
            result.RemoveAll(p => p.Count < 3);
            return result;
        }

        public static List<IntPoint> CleanPolygon(List<IntPoint> poly, double distance = 1.415)
        {
            List<List<IntPoint>> result = CleanPolygons(new List<List<IntPoint>> { poly }, distance);
            return result.Count == 0 ? new List<IntPoint>() : result[0];
        }

        /// <summary>Minkowski difference of two closed polygons.</summary>
        public static List<List<IntPoint>> MinkowskiDiff(List<IntPoint> poly1, List<IntPoint> poly2)
        {
            return ClipperLibConvert.FromPaths64(C2.Clipper.MinkowskiDiff(ClipperLibConvert.ToPath64(poly1), ClipperLibConvert.ToPath64(poly2), true));
        }

        public static bool Orientation(List<IntPoint> poly) => Area(poly) >= 0;
    }

    /// <summary>Grows or shrinks polygons and open paths.</summary>
    public class ClipperOffset
    {
        private readonly C2.ClipperOffset offset;

        public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.25)
        {
            offset = new C2.ClipperOffset(miterLimit, arcTolerance);
        }

        public double MiterLimit
        {
            get => offset.MiterLimit;
            set => offset.MiterLimit = value;
        }

        public double ArcTolerance
        {
            get => offset.ArcTolerance;
            set => offset.ArcTolerance = value;
        }

        public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
        {
            offset.AddPath(ClipperLibConvert.ToPath64(path), ClipperLibConvert.Join(joinType), ClipperLibConvert.End(endType));
        }

        public void AddPaths(List<List<IntPoint>> paths, JoinType joinType, EndType endType)
        {
            offset.AddPaths(ClipperLibConvert.ToPaths64(paths), ClipperLibConvert.Join(joinType), ClipperLibConvert.End(endType));
        }

        public void Execute(ref List<List<IntPoint>> solution, double delta)
        {
            C2.Paths64 result = new C2.Paths64();
            offset.Execute(delta, result);
            if (solution == null)
            {
                solution = new List<List<IntPoint>>();
            }
            ClipperLibConvert.FromPaths64(result, solution);
        }

        public void Clear() => offset.Clear();
    }
}
