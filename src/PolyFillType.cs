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
