// Stand-in for FClipper2: the program's copy of Clipper2 built with Z values (USINGZ), with its
// static class Clipper renamed Clipper2. The served Clipper2 1.5.4 package (Clipper2Lib) is built
// without Z, so this adapter clips on X/Y with Clipper2Lib and carries Z itself:
// - an output point at the place of an input point takes that point's Z;
// - any other output point is a new intersection: the input edges through it are found and the
//   ZCallback gets their ends (bottom1, top1, bottom2, top2), as Clipper2 does with USINGZ;
// - an offset point takes the Z of the nearest input point.
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace FClipper2
{
    public struct Point64 : System.IEquatable<Point64>
    {
        public long X;
        public long Y;
        public long Z;

        public Point64(long x, long y, long z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>Rounds to the nearest integer, as Clipper2 does.</summary>
        public Point64(double x, double y, double z = 0.0)
        {
            X = (long)System.Math.Round(x, System.MidpointRounding.AwayFromZero);
            Y = (long)System.Math.Round(y, System.MidpointRounding.AwayFromZero);
            Z = (long)System.Math.Round(z, System.MidpointRounding.AwayFromZero);
        }

        public Point64(Point64 pt)
        {
            X = pt.X;
            Y = pt.Y;
            Z = pt.Z;
        }

        /// <summary>Points are equal when X and Y are (Z is a tag), as in Clipper2.</summary>
        public static bool operator ==(Point64 a, Point64 b) => a.X == b.X && a.Y == b.Y;

        public static bool operator !=(Point64 a, Point64 b) => !(a == b);

        public bool Equals(Point64 other) => this == other;

        public override bool Equals(object obj) => obj is Point64 other && this == other;

        public override int GetHashCode() => X.GetHashCode() * 31 + Y.GetHashCode();

        public override string ToString() => X + "," + Y + "," + Z;
    }

    public class Path64 : List<Point64>
    {
        public Path64()
        {
        }

        public Path64(int capacity) : base(capacity)
        {
        }

        public Path64(IEnumerable<Point64> path) : base(path)
        {
        }
    }

    public class Paths64 : List<Path64>
    {
        public Paths64()
        {
        }

        public Paths64(int capacity) : base(capacity)
        {
        }

        public Paths64(IEnumerable<Path64> paths) : base(paths)
        {
        }
    }

    public enum ClipType { NoClip, Intersection, Union, Difference, Xor }

    public enum FillRule { EvenOdd, NonZero, Positive, Negative }

    public enum PathType { Subject, Clip }

    public enum JoinType { Miter, Square, Bevel, Round }

    public enum EndType { Polygon, Joined, Butt, Square, Round }

    /// <summary>Gives a new intersection point its Z from the ends of the two crossing edges.</summary>
    public delegate void ZCallback64(Point64 bot1, Point64 top1, Point64 bot2, Point64 top2, ref Point64 intersectPt);

    /// <summary>Looks up the Z of input points and the input edges through a point.</summary>
    internal sealed class FClipper2ZIndex
    {
        private readonly Dictionary<(long, long), long> zByPoint = new Dictionary<(long, long), long>();
        private readonly List<(Point64 a, Point64 b)> edges = new List<(Point64, Point64)>();
        private readonly List<Point64> points = new List<Point64>();

        public bool HasZ { get; private set; }

        public void Add(Path64 path, bool closed)
        {
            for (int i = 0; i < path.Count; i++)
            {
                Point64 p = path[i];
                zByPoint[(p.X, p.Y)] = p.Z;
                points.Add(p);
                if (p.Z != 0)
                {
                    HasZ = true;
                }
                if (i + 1 < path.Count)
                {
                    edges.Add((p, path[i + 1]));
                }
                else if (closed && path.Count > 2)
                {
                    edges.Add((p, path[0]));
                }
            }
        }

        public void Clear()
        {
            zByPoint.Clear();
            edges.Clear();
            points.Clear();
            HasZ = false;
        }

        public bool TryGetZ(long x, long y, out long z) => zByPoint.TryGetValue((x, y), out z);

        /// <summary>Input edges passing within 1.5 units of the point (at most two, nearest first).</summary>
        public List<(Point64 a, Point64 b)> EdgesThrough(long x, long y)
        {
            List<(double d, (Point64 a, Point64 b) e)> found = new List<(double, (Point64, Point64))>();
            foreach ((Point64 a, Point64 b) e in edges)
            {
                double d = DistanceToSegment(x, y, e.a, e.b);
                if (d <= 1.5)
                {
                    found.Add((d, e));
                }
            }
            found.Sort((p, q) => p.d.CompareTo(q.d));
            List<(Point64, Point64)> result = new List<(Point64, Point64)>();
            for (int i = 0; i < found.Count && result.Count < 2; i++)
            {
                result.Add(found[i].e);
            }
            return result;
        }

        /// <summary>Z of the nearest input point (0 when there is none).</summary>
        public long NearestZ(long x, long y)
        {
            long best = 0;
            double bestDistance = double.MaxValue;
            foreach (Point64 p in points)
            {
                double dx = p.X - x, dy = p.Y - y;
                double d = dx * dx + dy * dy;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = p.Z;
                }
            }
            return best;
        }

        private static double DistanceToSegment(long x, long y, Point64 a, Point64 b)
        {
            double vx = b.X - a.X, vy = b.Y - a.Y;
            double wx = x - a.X, wy = y - a.Y;
            double len2 = vx * vx + vy * vy;
            double t = len2 == 0 ? 0 : (wx * vx + wy * vy) / len2;
            if (t < 0) t = 0;
            if (t > 1) t = 1;
            double dx = a.X + t * vx - x, dy = a.Y + t * vy - y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }
    }

    internal static class FClipper2Convert
    {
        public static C2.Path64 ToC2(Path64 path)
        {
            C2.Path64 result = new C2.Path64(path.Count);
            foreach (Point64 p in path)
            {
                result.Add(new C2.Point64(p.X, p.Y));
            }
            return result;
        }

        public static C2.Paths64 ToC2(Paths64 paths)
        {
            C2.Paths64 result = new C2.Paths64(paths.Count);
            foreach (Path64 path in paths)
            {
                result.Add(ToC2(path));
            }
            return result;
        }

        public static C2.ClipType Clip(ClipType type)
        {
            switch (type)
            {
                case ClipType.Intersection: return C2.ClipType.Intersection;
                case ClipType.Union: return C2.ClipType.Union;
                case ClipType.Difference: return C2.ClipType.Difference;
                case ClipType.Xor: return C2.ClipType.Xor;
                default: return C2.ClipType.NoClip;
            }
        }

        public static C2.FillRule Fill(FillRule rule) => (C2.FillRule)(int)rule;

        public static C2.JoinType Join(JoinType type)
        {
            switch (type)
            {
                case JoinType.Square: return C2.JoinType.Square;
                case JoinType.Bevel: return C2.JoinType.Bevel;
                case JoinType.Round: return C2.JoinType.Round;
                default: return C2.JoinType.Miter;
            }
        }

        public static C2.EndType End(EndType type)
        {
            switch (type)
            {
                case EndType.Joined: return C2.EndType.Joined;
                case EndType.Butt: return C2.EndType.Butt;
                case EndType.Square: return C2.EndType.Square;
                case EndType.Round: return C2.EndType.Round;
                default: return C2.EndType.Polygon;
            }
        }
    }

    /// <summary>Holds the subject and clip paths of a boolean operation.</summary>
    public class ClipperBase
    {
        internal readonly C2.Clipper64 Clipper = new C2.Clipper64();
        internal readonly FClipper2ZIndex Index = new FClipper2ZIndex();

        public ZCallback64 ZCallback { get; set; }

        public bool PreserveCollinear
        {
            get => Clipper.PreserveCollinear;
            set => Clipper.PreserveCollinear = value;
        }

        public bool ReverseSolution
        {
            get => Clipper.ReverseSolution;
            set => Clipper.ReverseSolution = value;
        }

        public void AddPath(Path64 path, PathType type, bool isOpen = false)
        {
            Index.Add(path, !isOpen);
            C2.Path64 p64 = FClipper2Convert.ToC2(path);
            if (type == PathType.Clip)
            {
                Clipper.AddClip(p64);
            }
            else if (isOpen)
            {
                Clipper.AddOpenSubject(p64);
            }
            else
            {
                Clipper.AddSubject(p64);
            }
        }

        public void AddPaths(Paths64 paths, PathType type, bool isOpen = false)
        {
            foreach (Path64 path in paths)
            {
                AddPath(path, type, isOpen);
            }
        }

        public void AddSubject(Path64 path) => AddPath(path, PathType.Subject);

        public void AddSubject(Paths64 paths) => AddPaths(paths, PathType.Subject);

        public void AddOpenSubject(Path64 path) => AddPath(path, PathType.Subject, true);

        public void AddClip(Path64 path) => AddPath(path, PathType.Clip);

        public void AddClip(Paths64 paths) => AddPaths(paths, PathType.Clip);

        public void Clear()
        {
            Clipper.Clear();
            Index.Clear();
        }

        /// <summary>Gives every output point its Z (see the file header).</summary>
        internal Path64 WithZ(C2.Path64 path)
        {
            Path64 result = new Path64(path.Count);
            foreach (C2.Point64 p in path)
            {
                Point64 pt = new Point64(p.X, p.Y, 0);
                if (Index.TryGetZ(p.X, p.Y, out long z))
                {
                    pt.Z = z;
                }
                else if (ZCallback != null)
                {
                    List<(Point64 a, Point64 b)> edges = Index.EdgesThrough(p.X, p.Y);
                    Point64 bot1 = edges.Count > 0 ? edges[0].a : default(Point64);
                    Point64 top1 = edges.Count > 0 ? edges[0].b : default(Point64);
                    Point64 bot2 = edges.Count > 1 ? edges[1].a : default(Point64);
                    Point64 top2 = edges.Count > 1 ? edges[1].b : default(Point64);
                    ZCallback(bot1, top1, bot2, top2, ref pt);
                }
                result.Add(pt);
            }
            return result;
        }
    }

    /// <summary>Boolean operations on integer polygons with Z tags.</summary>
    public class Clipper64 : ClipperBase
    {
        public bool Execute(ClipType clipType, FillRule fillRule, Paths64 solutionClosed)
        {
            return Execute(clipType, fillRule, solutionClosed, new Paths64());
        }

        public bool Execute(ClipType clipType, FillRule fillRule, Paths64 solutionClosed, Paths64 solutionOpen)
        {
            C2.Paths64 closed = new C2.Paths64();
            C2.Paths64 open = new C2.Paths64();
            bool ok = Clipper.Execute(FClipper2Convert.Clip(clipType), FClipper2Convert.Fill(fillRule), closed, open);
            solutionClosed.Clear();
            foreach (C2.Path64 path in closed)
            {
                solutionClosed.Add(WithZ(path));
            }
            solutionOpen.Clear();
            foreach (C2.Path64 path in open)
            {
                solutionOpen.Add(WithZ(path));
            }
            return ok;
        }
    }

    /// <summary>Grows or shrinks paths; each output point takes the Z of the nearest input point.</summary>
    public class ClipperOffset
    {
        private readonly C2.ClipperOffset offset;
        private readonly FClipper2ZIndex index = new FClipper2ZIndex();

        public ClipperOffset(double miterLimit = 2.0, double arcTolerance = 0.0, bool preserveCollinear = false, bool reverseSolution = false)
        {
            offset = new C2.ClipperOffset(miterLimit, arcTolerance, preserveCollinear, reverseSolution);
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

        public void AddPath(Path64 path, JoinType joinType, EndType endType)
        {
            index.Add(path, endType == EndType.Polygon);
            offset.AddPath(FClipper2Convert.ToC2(path), FClipper2Convert.Join(joinType), FClipper2Convert.End(endType));
        }

        public void AddPaths(Paths64 paths, JoinType joinType, EndType endType)
        {
            foreach (Path64 path in paths)
            {
                AddPath(path, joinType, endType);
            }
        }

        public void Execute(double delta, Paths64 solution)
        {
            C2.Paths64 result = new C2.Paths64();
            offset.Execute(delta, result);
            solution.Clear();
            foreach (C2.Path64 path in result)
            {
                Path64 withZ = new Path64(path.Count);
                foreach (C2.Point64 p in path)
                {
                    long z = index.HasZ ? (index.TryGetZ(p.X, p.Y, out long exact) ? exact : index.NearestZ(p.X, p.Y)) : 0;
                    withZ.Add(new Point64(p.X, p.Y, z));
                }
                solution.Add(withZ);
            }
        }

        public void Clear()
        {
            offset.Clear();
            index.Clear();
        }
    }

    /// <summary>The static functions of Clipper2 (named Clipper in Clipper2Lib).</summary>
    public static class Clipper2
    {
        /// <summary>Removes vertices closer than epsilon to the line through their neighbours; kept points keep their Z.</summary>
        public static Paths64 SimplifyPaths(Paths64 paths, double epsilon, bool isClosedPath = true)
        {
            FClipper2ZIndex index = new FClipper2ZIndex();
            foreach (Path64 path in paths)
            {
                index.Add(path, isClosedPath);
            }
            C2.Paths64 simplified = C2.Clipper.SimplifyPaths(FClipper2Convert.ToC2(paths), epsilon, isClosedPath);
            Paths64 result = new Paths64(simplified.Count);
            foreach (C2.Path64 path in simplified)
            {
                Path64 withZ = new Path64(path.Count);
                foreach (C2.Point64 p in path)
                {
                    index.TryGetZ(p.X, p.Y, out long z);
                    withZ.Add(new Point64(p.X, p.Y, z));
                }
                result.Add(withZ);
            }
            return result;
        }

        public static double Area(Path64 path) => C2.Clipper.Area(FClipper2Convert.ToC2(path));

        public static double Area(Paths64 paths) => C2.Clipper.Area(FClipper2Convert.ToC2(paths));
    }
}
