using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The names other parts of the program use for the coordinates of a <see cref="LongPoint"/>:
/// anoe is X and anof is Y, returned by reference so they can be assigned.
/// </summary>
internal partial struct LongPoint
{
    [UnscopedRef] public ref long RefX => ref X;
    [UnscopedRef] public ref long RefY => ref Y;
}
