using System;
using System.Collections.Generic;

/// <summary>
/// One object's grid in the hex slicer: scan lines across the object's extent, spaced lineSpacing
/// apart in X from Origin, each holding sample positions along Y spaced sampleSpacing apart. Every
/// other line is shifted by half a sample, so the samples form a hexagonal pattern. Each line keeps
/// a status and a crossing count per sample and per layer.
/// </summary>
internal sealed class HexCell
{
    /// <summary>Id of the object the cell belongs to.</summary>
    public Guid cell_layer_GUID;

    /// <summary>The scan lines, in order of rising X.</summary>
    public List<ScanLine> cell_layer_stat = new List<ScanLine>();

    /// <summary>Lower corner of the grid; line l lies at Origin.X + l * lineSpacing.</summary>
    public DoublePoint Origin;

    /// <summary>Upper corner of the grid.</summary>
    public DoublePoint Extent;

    /// <summary>Height of the tips, kept with the cell.</summary>
    public float Height;

    public HexCell(Guid id, DoublePoint min, DoublePoint max, float lineSpacing, float sampleSpacing, float height, int layers)
    {
        cell_layer_GUID = id;
        Origin = new DoublePoint(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y));
        Extent = new DoublePoint(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y));
        Height = height;

        if (lineSpacing <= 0f || sampleSpacing <= 0f || layers < 0)
            return;

        int lineCount = (int)Math.Floor((Extent.X - Origin.X) / lineSpacing) + 1;
        for (int l = 0; l < lineCount; l++)
        {
            double x = Origin.X + l * lineSpacing;
            double shift = (l % 2 == 0) ? 0.0 : sampleSpacing / 2.0;
            List<double> positions = new List<double>();
            for (double y = Origin.Y + shift; y <= Extent.Y; y += sampleSpacing)
                positions.Add(y);
            cell_layer_stat.Add(new ScanLine(x, positions, layers));
        }
    }
}
