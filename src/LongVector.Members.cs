using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The names other parts of the program use for a <see cref="LongVector"/>: XRef is X and PointIndex the
/// occupant (the index of the point it came from), returned by reference so they can be assigned.
/// </summary>
internal partial struct LongVector
{
    [UnscopedRef] public ref long XRef => ref X;
    [UnscopedRef] public ref int PointIndex => ref Occupant;
}
