/// <summary>Where a point lies relative to a polygon or cell (CellState is an alias of it).</summary>
public enum PointLocation
{
    Unknown = 0,
    None = Unknown,
    Outside = 1,
    OutsideRegion = Outside,
    Inside = 2,
    InsideRegion = Inside,
    OnEdge = 3,
    OnBorder = OnEdge,
    OnVertex = 4,
    /// <summary>The winding test's "not inside" result (outside or on the boundary).</summary>
    og = Outside,
}

/// <summary>Turn direction of three points, or the orientation of a polygon.</summary>
public enum Orientation
{
    Collinear = 0,
    Any = Collinear,
    Identity = Collinear,
    Clockwise = 1,
    Right = Clockwise,
    CounterClockwise = 2,
    Left = CounterClockwise,
    TOPLEFT = 3,
}

/// <summary>Which corner of a face an orientation picks; Default leaves the face as it is.</summary>
public enum Orientation2
{
    Default = 0,
    Flipped = 1,
}

/// <summary>Fill rule of polygon boolean operations (Clipper's PolyFillType).</summary>
public enum PolyFillType
{
    EvenOdd = 0,
    NonZero = 1,
    Positive = 2,
    Negative = 3,
    pftEvenOdd = EvenOdd,
    pftNonZero = NonZero,
    pftPositive = Positive,
    pftNegative = Negative,
}

/// <summary>How two shapes lie with respect to each other.</summary>
public enum ShapeRelation
{
    None = 0,
    Disjoint = None,
    Intersecting = 1,
    Overlapping = Intersecting,
    FirstInsideSecond = 2,
    FirstInside = FirstInsideSecond,
    SecondInsideFirst = 3,
    SecondInside = SecondInsideFirst,
    FirstOverlapsSecond = 4,
    FirstPartlyInside = FirstOverlapsSecond,
    SecondOverlapsFirst = 5,
    SecondPartlyInside = SecondOverlapsFirst,
}

/// <summary>Outcome of a support path search step (and the kind of element a path ends on).</summary>
public enum PathStatus
{
    good_downward_support = 0,
    downward_support_safe = 1,
    still_strong_supporter = 2,
    force_support_to_model = 3,
    cant_move_up_support_bottom_the_closest_split = 4,
    no_support_to_structure = 5,
    Base = 6,
    Model = 7,
    Support = 8,
    Outline = 9,
    Oparea = 10,
}

/// <summary>Which points a path search starts from: local minima or edges.</summary>
public enum PathMode
{
    Minima = 0,
    Edge = 1,
}

/// <summary>State of an interactively drawn path.</summary>
public enum PathState
{
    None = 0,
    Drawing = 1,
    Moved = 2,
    Closed = 3,
}

/// <summary>Kind of a polygon in a nesting job.</summary>
public enum PolygonKind
{
    Outer = 0,
    Rectangle = 1,
    Part = 2,
    Sheet = 3,
}

/// <summary>Set of orientation angles tried by the orientation optimiser.</summary>
public enum AngleSet
{
    Standard = 0,
    Quick = 1,
}

/// <summary>Polygon drawing mode; values are OpenGL's (POINT, LINE, FILL) so a cast to OpenTK's PolygonMode keeps them.</summary>
public enum PolygonMode2
{
    Point = 0x1B00,
    Line = 0x1B01,
    Fill = 0x1B02,
}
