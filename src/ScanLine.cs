using System;
using System.Collections.Generic;

/// <summary>
/// One scan line of a hex-slicer cell: its offset across the cell, the positions along it, and per
/// position and layer a status byte (solid or not) and a crossing count.
/// </summary>
public sealed class ScanLine
{
    /// <summary>Offset of the line across the cell.</summary>
    public double Coordinate;
    /// <summary>Sample positions along the line.</summary>
    public List<double> Positions = new List<double>();
    /// <summary>[position, layer]: non-zero when the sample is inside the solid.</summary>
    public byte[,] Status = new byte[0, 0];
    /// <summary>[position, layer]: number of surface crossings at the sample.</summary>
    public byte[,] Crossings = new byte[0, 0];

    public ScanLine()
    {
    }

    public ScanLine(double coordinate, List<double> positions, int layers)
    {
        Coordinate = coordinate;
        Positions = positions;
        Status = new byte[positions.Count, layers];
        Crossings = new byte[positions.Count, layers];
    }
}
