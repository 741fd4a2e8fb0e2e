/*
 * Turns straight segments given in fixed-point coordinates into cells, then groups those cells by
 * row for direct lookup by Y. Each cell holds a coverage sum in OffsetX and a sum weighted by x
 * position in OffsetY. RasterizeSegment cuts a segment at row boundaries and passes each piece to
 * RenderHorizontalLine, which cuts it again at column boundaries. Both add into currentCell, and
 * SetCurrentCell moves finished cells into the cells buffer through AddCurrentCell. The expected
 * order is Reset, any number of RasterizeSegment calls, BucketSort, and then the row queries; once
 * sorting succeeds, BucketSort does nothing until Reset.
 */
using System;

/// <summary>
/// Builds acceleration structure allowing for O(1) time voxel lookups.
/// </summary>
internal sealed class CellRasterizer
{
    public CellRasterizer()
    {
        this.sorter = new SegmentSorter();
        this.sortedCells = new ValueBuffer<ValueSnapshot>();
        this.rows = new ValueBuffer<CellRasterizer.RowInfo>();
        // The bounds start at opposite extremes, so the first cell touched sets all four.
        this.minX = int.MaxValue;
        this.minY = int.MaxValue;
        this.maxX = -2147483647;
        this.maxY = -2147483647;
        this.isSorted = false;
        this.lastCell.Reset();
        this.currentCell.Reset();
        // Segments whose dx reaches 16384 cells are halved recursively. This bounds dx, which
        // later gets multiplied by sub-cell fractions and by PixelScale.
        this.maxDelta = 16384 << PixelPacker.PixelShift;
    }

    /// <summary>
    /// Resets lookup data.
    /// </summary>
    public void Reset()
    {
        // The cells buffer keeps its capacity and contents; only the count goes back to zero, so
        // later cells overwrite old slots.
        this.cellCount = 0;
        this.currentCell.Reset();
        this.lastCell.Reset();
        this.isSorted = false;
        this.minX = int.MaxValue;
        this.minY = int.MaxValue;
        this.maxX = -2147483647;
        this.maxY = -2147483647;
    }

    /// <summary>
    /// Rasterization proper.
    /// </summary>
    public void RasterizeSegment(int x1, int y1, int x2, int y2)
    {
        int cellY1;
        int cellY2;
        int fracY1;
        int fracY2;
        int edgeY;
        var shift = PixelPacker.PixelShift;
        var scale = PixelPacker.PixelScale;
        var mask = PixelPacker.MaxLevel;
        var dx = x2 - x1;
        // Each half goes through the same check, so a very long segment is split until every piece
        // is shorter than maxDelta. The midpoint uses a truncating shift, and both halves share
        // it, so the pieces stay joined.
        if (dx >= this.maxDelta || dx <= -this.maxDelta)
        {
            var midX = x1 + x2 >> 1;
            var midY = y1 + y2 >> 1;
            this.RasterizeSegment(x1, y1, midX, midY);
            this.RasterizeSegment(midX, midY, x2, y2);
            return;
        }
        var dy = y2 - y1;
        // The arithmetic shift gives the cell index, rounding down for negative coordinates too.
        // The masked low bits give the position inside the cell.
        var cellX1 = x1 >> shift;
        var cellX2 = x2 >> shift;
        cellY1 = y1 >> shift;
        cellY2 = y2 >> shift;
        fracY1 = y1 & mask;
        fracY2 = y2 & mask;
        // A straight segment never leaves the cells of its two endpoints' rows and columns, so
        // checking only the endpoints keeps the bounds complete. BucketSort relies on this when it
        // sizes the row table.
        if (cellX1 < this.minX)
        {
            this.minX = cellX1;
        }
        if (cellX1 > this.maxX)
        {
            this.maxX = cellX1;
        }
        if (cellY1 < this.minY)
        {
            this.minY = cellY1;
        }
        if (cellY1 > this.maxY)
        {
            this.maxY = cellY1;
        }
        if (cellX2 < this.minX)
        {
            this.minX = cellX2;
        }
        if (cellX2 > this.maxX)
        {
            this.maxX = cellX2;
        }
        if (cellY2 < this.minY)
        {
            this.minY = cellY2;
        }
        if (cellY2 > this.maxY)
        {
            this.maxY = cellY2;
        }
        this.SetCurrentCell(cellX1, cellY1);
        if (cellY1 == cellY2)
        {
            this.RenderHorizontalLine(cellY1, x1, fracY1, x2, fracY2);
        }
        else
        {
            var step = 1;
            if (dx == 0)
            {
                // twoFracX is twice the fixed x fraction. Because x1 equals x2, this matches the
                // (fracX1 + fracX2) weight that RenderHorizontalLine uses.
                var cellX = x1 >> shift;
                var twoFracX = x1 - (cellX << shift) << 1;
                edgeY = scale;
                if (dy < 0)
                {
                    edgeY = 0;
                    step = -1;
                }
                // First row: y runs from fracY1 to the top edge (scale) when moving up, or to the
                // bottom edge (0) when moving down.
                var delta = edgeY - fracY1;
                this.currentCell.OffsetX += delta;
                this.currentCell.OffsetY += twoFracX * delta;
                cellY1 += step;
                this.SetCurrentCell(cellX, cellY1);
                // Each full middle row adds +scale when moving up (edgeY = scale) or -scale when
                // moving down (edgeY = 0).
                delta = edgeY + edgeY - scale;
                var area = twoFracX * delta;
                while (cellY1 != cellY2)
                {
                    this.currentCell.OffsetX = delta;
                    this.currentCell.OffsetY = area;
                    cellY1 += step;
                    this.SetCurrentCell(cellX, cellY1);
                }
                // Last row: moving up gives fracY2 - scale + scale = fracY2, measured from the
                // bottom; moving down gives fracY2 - scale, measured from the top.
                delta = fracY2 - scale + edgeY;
                this.currentCell.OffsetX += delta;
                this.currentCell.OffsetY += twoFracX * delta;
            }
            else
            {
                // lift is the x shift needed to reach the row boundary, which is dx times the y
                // distance to that edge divided by dy. For downward segments, dy is negated so the
                // divisor stays positive.
                var product = (scale - fracY1) * dx;
                edgeY = scale;
                if (dy < 0)
                {
                    product = fracY1 * dx;
                    edgeY = 0;
                    step = -1;
                    dy = -dy;
                }
                var lift = product / dy;
                var remainder = product % dy;
                // C# division truncates toward zero, so this turns it into floor division. For
                // example, -7 / 4 gives -1 with remainder -3, which becomes lift -2 with remainder
                // 1.
                if (remainder < 0)
                {
                    lift--;
                    remainder += dy;
                }
                var x = x1 + lift;
                // The first row runs from the start point to where the segment meets the row edge.
                this.RenderHorizontalLine(cellY1, x1, fracY1, x, edgeY);
                cellY1 += step;
                this.SetCurrentCell(x >> shift, cellY1);
                if (cellY1 != cellY2)
                {
                    // Each full row moves x by scale*dx/dy, split into a whole part and a
                    // remainder. The remainder carries as an error term: with scale*dx = 10 and dy
                    // = 4, each row moves 2, plus 1 on every second row.
                    product = scale * dx;
                    var stepLift = product / dy;
                    var stepRemainder = product % dy;
                    if (stepRemainder < 0)
                    {
                        stepLift--;
                        stepRemainder += dy;
                    }
                    // Starting the error term below zero by dy means that reaching zero marks one
                    // full extra unit, which adds 1 to lift.
                    remainder -= dy;
                    while (cellY1 != cellY2)
                    {
                        lift = stepLift;
                        remainder += stepRemainder;
                        if (remainder >= 0)
                        {
                            remainder -= dy;
                            lift++;
                        }
                        var nextX = x + lift;
                        // A full row enters at the edge opposite edgeY and leaves at edgeY.
                        this.RenderHorizontalLine(cellY1, x, scale - edgeY, nextX, edgeY);
                        x = nextX;
                        cellY1 += step;
                        this.SetCurrentCell(x >> shift, cellY1);
                    }
                }
                // The last row runs from its entry edge to the endpoint's own y fraction.
                this.RenderHorizontalLine(cellY1, x, scale - edgeY, x2, fracY2);
            }
        }
    }

    /// <summary>
    /// Leftmost X voxel
    /// </summary>
    public int GetMinX()
    {
        return this.minX;
    }

    /// <summary>
    /// Lowest Y voxel
    /// </summary>
    public int GetMinY()
    {
        return this.minY;
    }

    /// <summary>
    /// Rightmost X voxel
    /// </summary>
    public int GetMaxX()
    {
        return this.maxX;
    }

    /// <summary>
    /// Topmost Y voxel
    /// </summary>
    public int GetMaxY()
    {
        return this.maxY;
    }

    /// <summary>
    /// Sets up buckets. After that the buckets can be used to retrieve indices to the indices array belonging to a row based on its Y coordinate.
    /// </summary>
    public void BucketSort()
    {
        if (this.isSorted)
        {
            return;
        }
        // The pending cell is flushed first, because only finished cells are in the cells buffer.
        // Clearing the sums afterwards makes a later flush skip it.
        this.AddCurrentCell();
        this.currentCell.MinX = int.MaxValue;
        this.currentCell.MinY = int.MaxValue;
        this.currentCell.OffsetX = 0;
        this.currentCell.OffsetY = 0;
        // With no cells, the method returns without marking the rasterizer sorted and without
        // sizing the row table.
        if (this.cellCount == 0)
        {
            return;
        }
        this.sortedCells.Resize(this.cellCount);
        this.rows.Resize(this.maxY - this.minY + 1);
        this.rows.Clear();
        var cellItems = this.cells.Items;
        var sortedItems = this.sortedCells.Items;
        var rowItems = this.rows.Items;
        // This is a counting sort. The first pass counts cells per row into Offset, relying on
        // each RowInfo starting at zero. Cell rows fall inside minY..maxY, so every index is in
        // range.
        for (var i = 0; i < this.cellCount; i++)
        {
            var rowIndex = cellItems[i].MinY - this.minY;
            rowItems[rowIndex].Offset++;
        }
        var offset = 0;
        var rowCount = this.rows.GetCount();
        // A prefix sum turns the counts into start positions: counts 2, 0, 3 become offsets 0, 2,
        // 2.
        for (var i = 0; i < rowCount; i++)
        {
            var count = rowItems[i].Offset;
            rowItems[i].Offset = offset;
            offset += count;
        }
        // Offset plus the running Count works as each row's write cursor. When the pass ends,
        // Count again holds the row's size.
        for (var i = 0; i < this.cellCount; i++)
        {
            var rowIndex = cellItems[i].MinY - this.minY;
            var target = rowItems[rowIndex].Offset + rowItems[rowIndex].Count;
            sortedItems[target] = cellItems[i];
            rowItems[rowIndex].Count++;
        }
        for (var i = 0; i < rowCount; i++)
        {
            if (rowItems[i].Count != 0)
            {
                // Each row is sorted only within its own range; the end index passed is inclusive.
                this.sorter.Sort(sortedItems, rowItems[i].Offset, rowItems[i].Offset + rowItems[i].Count - 1);
            }
        }
        this.isSorted = true;
    }

    /// <summary>
    /// Returns total number of cells.
    /// </summary>
    public int GetSegmentCount()
    {
        // This does not include the cell still being built, which BucketSort adds.
        return this.cellCount;
    }

    /// <summary>
    /// Returns the number of shapes in the bucket located in the row corresponding to the Y coordinate specified by the argument.
    /// </summary>
    public int GetRowCellCount(int row)
    {
        // row is an absolute cell Y. The result is valid only after a successful BucketSort and
        // only for rows from minY to maxY.
        return this.rows.AsArray()[row - this.minY].Count;
    }

    /// <summary>
    /// Returns the sorted cells array and the start index of the row corresponding to the Y coordinate specified by the `row` argument.
    /// </summary>
    public void GetRowCells(int row, out ValueSnapshot[] rowCells, out int rowOffset)
    {
        // Callers read the row's cells from rowOffset for GetRowCellCount entries in the shared
        // sorted array.
        rowCells = this.sortedCells.AsArray();
        rowOffset = this.rows[row - this.minY].Offset;
    }

    /// <summary>
    /// Returns `True` if buckets have been set up.
    /// </summary>
    public bool IsSorted()
    {
        return this.isSorted;
    }

    /// <summary>
    /// If the cell coordinate is unchanged, the method returns and accumulation continues into the
    /// same cell. Otherwise the finished cell is stored and a fresh cell with zero sums starts at
    /// the new coordinate.
    /// </summary>
    private void SetCurrentCell(int cellX, int cellY)
    {
        if (!this.currentCell.HasChanged(cellX, cellY, this.lastCell))
        {
            return;
        }
        this.AddCurrentCell();
        this.currentCell.CopyIndices(this.lastCell);
        this.currentCell.MinX = cellX;
        this.currentCell.MinY = cellY;
        this.currentCell.OffsetX = 0;
        this.currentCell.OffsetY = 0;
    }

    private void AddCurrentCell()
    {
        // Cells whose sums are both zero contribute nothing and are not stored.
        if ((this.currentCell.OffsetY | this.currentCell.OffsetX) == 0)
        {
            return;
        }
        // Once 4194304 cells are stored, further cells are discarded.
        if (this.cellCount >= 4194304)
        {
            return;
        }
        this.EnsureCapacity();
        this.cells.AsArray()[this.cellCount].CopyFrom(this.currentCell);
        this.cellCount++;
    }

    private void EnsureCapacity()
    {
        // The buffer grows while fewer than two free slots remain. A new buffer holds the current
        // count plus 4096, and existing cells are copied into it.
        if (this.cells != null && this.cellCount + 1 < this.cells.GetCapacity())
        {
            return;
        }
        if (this.cellCount >= 4194304)
        {
            return;
        }
        var buffer = new ValueBuffer<ValueSnapshot>(this.cellCount + 4096, 0);
        if (this.cells != null)
        {
            buffer.CopyFrom(this.cells);
        }
        this.cells = buffer;
    }

    /// <summary>
    /// Shape line rasterizer.
    /// </summary>
    private void RenderHorizontalLine(int cellY, int x1, int y1, int x2, int y2)
    {
        int delta;
        int remainder;
        var cellX1 = x1 >> PixelPacker.PixelShift;
        var cellX2 = x2 >> PixelPacker.PixelShift;
        var fracX1 = x1 & PixelPacker.MaxLevel;
        var fracX2 = x2 & PixelPacker.MaxLevel;
        // With no change in y, there is no coverage; only the current cell moves to the end
        // column.
        if (y1 == y2)
        {
            this.SetCurrentCell(cellX2, cellY);
            return;
        }
        if (cellX1 == cellX2)
        {
            delta = y2 - y1;
            this.currentCell.OffsetX += delta;
            // Within a single cell, the weight is the sum of the entry and exit x fractions times
            // the change in y.
            this.currentCell.OffsetY += (fracX1 + fracX2) * delta;
            return;
        }
        // The y change until the first column edge is found by dividing (distance to that edge)
        // times dy by dx, using floor division as in RasterizeSegment.
        var product = (PixelPacker.PixelScale - fracX1) * (y2 - y1);
        var edgeX = PixelPacker.PixelScale;
        var step = 1;
        var dx = x2 - x1;
        if (dx < 0)
        {
            product = fracX1 * (y2 - y1);
            edgeX = 0;
            step = -1;
            dx = -dx;
        }
        delta = product / dx;
        remainder = product % dx;
        if (remainder < 0)
        {
            delta--;
            remainder += dx;
        }
        this.currentCell.OffsetX += delta;
        // In the first cell, x runs from fracX1 to the edge it leaves through.
        this.currentCell.OffsetY += (fracX1 + edgeX) * delta;
        cellX1 += step;
        this.SetCurrentCell(cellX1, cellY);
        y1 += delta;
        if (cellX1 != cellX2)
        {
            // y1 has just been advanced by delta, so y2 - y1 + delta is the full dy of the piece.
            // Each whole column therefore steps y by scale*dy/dx, using the same error-term carry.
            product = PixelPacker.PixelScale * (y2 - y1 + delta);
            var lift = product / dx;
            var stepRemainder = product % dx;
            if (stepRemainder < 0)
            {
                lift--;
                stepRemainder += dx;
            }
            remainder -= dx;
            while (cellX1 != cellX2)
            {
                delta = lift;
                remainder += stepRemainder;
                if (remainder >= 0)
                {
                    remainder -= dx;
                    delta++;
                }
                this.currentCell.OffsetX += delta;
                // A full column is crossed from one edge to the other, so its x-fraction sum is 0
                // + scale.
                this.currentCell.OffsetY += PixelPacker.PixelScale * delta;
                y1 += delta;
                cellX1 += step;
                this.SetCurrentCell(cellX1, cellY);
            }
        }
        delta = y2 - y1;
        this.currentCell.OffsetX += delta;
        // The last cell enters at the edge opposite edgeX (0 moving right, scale moving left) and
        // ends at fracX2.
        this.currentCell.OffsetY += (fracX2 + PixelPacker.PixelScale - edgeX) * delta;
    }

    private int cellCount;

    /// <summary>
    /// This holds the unsorted cells in creation order. It is null until the first cell is stored,
    /// and it grows through EnsureCapacity.
    /// </summary>
    private ValueBuffer<ValueSnapshot> cells;

    private ValueBuffer<ValueSnapshot> sortedCells;

    private ValueBuffer<CellRasterizer.RowInfo> rows;

    private SegmentSorter sorter;

    /// <summary>
    /// This is the cell being accumulated, which is only stored once the coordinate changes or
    /// BucketSort runs.
    /// </summary>
    private ValueSnapshot currentCell;

    private ValueSnapshot lastCell;

    private int minX;

    private int minY;

    private int maxX;

    private int maxY;

    private bool isSorted;

    private int maxDelta;

    /// <summary>
    /// Offset is a row's start index in sortedCells, and Count is its number of cells.
    /// </summary>
    private struct RowInfo
    {
        internal int Offset;

        internal int Count;
    }
}
