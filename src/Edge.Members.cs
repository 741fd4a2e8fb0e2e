using System;
using System.Collections.Generic;

/// <summary>
/// Start/End names of the triangulator's edge (ScaleCompensationToggle.cs), by reference so callers can pass
/// them as ref arguments as they do with the fields.
/// </summary>
internal sealed partial class Edge
{
    public ref LongVector Start => ref First;

    public ref LongVector End => ref Second;
}
