using System.Collections.Generic;

/// <summary>
/// The names other parts of the program use for the corners, neighbours, constraint flags and
/// bounds of a <see cref="Triangle3"/>. They return the fields by reference, so callers can pass
/// them as <c>ref</c> arguments and assign through them.
/// </summary>
sealed partial class Triangle3
{
    public ref LongPoint A => ref VertexA;
    public ref LongPoint B => ref VertexB;
    public ref LongPoint C => ref VertexC;
    public ref LongPoint Point1 => ref VertexA;
    public ref LongPoint Point2 => ref VertexB;
    public ref LongPoint Point3 => ref VertexC;

    public ref Triangle3 NeighborAB => ref NeighborA;
    public ref Triangle3 NeighborBC => ref NeighborB;
    public ref Triangle3 NeighborCA => ref NeighborC;
    public ref Triangle3 Neighbor1 => ref NeighborA;
    public ref Triangle3 Neighbor2 => ref NeighborB;
    public ref Triangle3 Neighbor3 => ref NeighborC;

    public ref bool IsConstrainedAB => ref ConstrainedA;
    public ref bool IsConstrainedBC => ref ConstrainedB;
    public ref bool IsConstrainedCA => ref ConstrainedC;

    public ref LongPoint Min => ref BoundsMin;
    public ref LongPoint Max => ref BoundsMax;

    /// <summary>Points waiting to be inserted into this triangle.</summary>
    public List<LayerSlot> PendingPoints => Slots;
}
