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
