using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The names other parts of the program use for the coordinates of a <see cref="LongPoint"/>:
/// RefX is X and RefY is Y, returned by reference so they can be assigned.
/// </summary>
internal partial struct LongPoint
{
    [UnscopedRef] public ref long RefX => ref X;
    [UnscopedRef] public ref long RefY => ref Y;
}
