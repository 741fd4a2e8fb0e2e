using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The names the triangulator uses for the two points of a <see cref="LongPointPair"/>: Start is
/// topP and End is bottomP, returned by reference so they can be passed as ref arguments.
/// </summary>
internal sealed partial class LongPointPair
{
    public ref LongPoint Start => ref topP;

    public ref LongPoint End => ref bottomP;
}
