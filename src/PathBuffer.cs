using System;

/// <summary>
/// Cell buffer of PathRenderer: collects the coverage cells of the path's edges (CellRasterizer
/// does the rasterizing and the row sort) and hands a sorted row out as RunEntry cells (x, cover,
/// area) for the span sweep.
/// </summary>
internal sealed class PathBuffer
{
    private readonly CellRasterizer rasterizer = new CellRasterizer();

    private RunEntry[] sortedCells = Array.Empty<RunEntry>();

    public void Reset()
    {
        rasterizer.Reset();
        sortedCells = Array.Empty<RunEntry>();
    }

    /// <summary>Adds the edge from (x1, y1) to (x2, y2), in subpixel units.</summary>
    public void AddEdge(int x1, int y1, int x2, int y2)
    {
        rasterizer.RasterizeSegment(x1, y1, x2, y2);
    }

    public bool IsSorted() => rasterizer.IsSorted();

    public int GetMinX() => rasterizer.GetMinX();

    public int GetMinY() => rasterizer.GetMinY();

    public int GetMaxX() => rasterizer.GetMaxX();

    public int GetMaxY() => rasterizer.GetMaxY();

    public int GetCellCount() => rasterizer.GetSegmentCount();

    /// <summary>
    /// Sorts the cells into rows (by y, then x within a row). Later calls do nothing until Reset.
    /// </summary>
    public void Sort()
    {
        if (rasterizer.IsSorted())
        {
            return;
        }
        rasterizer.BucketSort();
        int count = rasterizer.GetSegmentCount();
        if (count == 0)
        {
            sortedCells = Array.Empty<RunEntry>();
            return;
        }
        rasterizer.GetRowCells(rasterizer.GetMinY(), out ValueSnapshot[] cells, out int _);
        sortedCells = new RunEntry[count];
        for (int i = 0; i < count; i++)
        {
            sortedCells[i].x = cells[i].MinX;
            sortedCells[i].y = cells[i].MinY;
            sortedCells[i].blockStartPosition = cells[i].OffsetX;
            sortedCells[i].blockLength = cells[i].OffsetY;
            sortedCells[i].old_valueTextStartUntil = cells[i].IndexA;
            sortedCells[i].old_valueTextLength = cells[i].IndexB;
        }
    }

    /// <summary>Number of cells in the row at cell y = row (after Sort).</summary>
    public int GetRowCellCount(int row) => rasterizer.GetRowCellCount(row);

    /// <summary>
    /// The sorted cells and the index where the row's cells start; the row holds
    /// GetRowCellCount(row) cells from there.
    /// </summary>
    public void GetRowCells(int row, out RunEntry[] rowCells, out int rowOffset)
    {
        rasterizer.GetRowCells(row, out ValueSnapshot[] _, out rowOffset);
        rowCells = sortedCells;
    }
}
