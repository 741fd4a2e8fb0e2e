/*
 * Covers a rectangle, padded by 0.1 on each side, with either one region or a columns-by-rows grid
 * of equal SheetRegions, and maps coordinates to cell indices. Each region is flagged as being in
 * the first column, last column, first row and last row.
 */
using System.Collections.Generic;

internal sealed class TileGrid
{
	public float minX;

	public float minY;

	public float width;

	public float height;

	public bool isSubdivided;

	public int columnCount;

	public int rowCount;

	public float cellWidth;

	public float cellHeight;

	public List<SheetRegion> cells = new List<SheetRegion>();

	public TileGrid(bool subdivide, int columns, int rows, ref Vector33 origin, ref Vector33 size)
	{
		isSubdivided = subdivide;
		columnCount = columns;
		rowCount = rows;
		float margin = 0.1f;
		minX = origin.X - margin;
		minY = origin.Y - margin;
		// Example: origin X 1 and size X 4 give minX 0.9 and width 4.2.
		width = size.X + 2f * margin;
		height = size.Y + 2f * margin;
		if (!subdivide)
		{
			columnCount = 1;
			rowCount = 1;
			SheetRegion region = new SheetRegion(minX, minY, width, height, true, true, true, true);
			cells.Add(region);
			return;
		}
		cellWidth = width / (float)columnCount;
		cellHeight = height / (float)rowCount;
		// Cells are appended column by column, so with 2 columns and 3 rows, cells[4] is column 1,
		// row 1.
		for (int column = 0; column < columns; column++)
		{
			for (int row = 0; row < rows; row++)
			{
				float x = cellWidth * (float)column + minX;
				float y = cellHeight * (float)row + minY;
				SheetRegion cell = new SheetRegion(x, y, cellWidth, cellHeight, column == 0, column == columns - 1, row == 0, row == rows - 1);
				cells.Add(cell);
			}
		}
	}

	/// <summary>
	/// Example: minX 0.9, cellWidth 2.1 and x 3.2 give 2.3 / 2.1, which truncates to column 1.
	/// </summary>
	public int ColumnAt(float x)
	{
		return (int)((x - this.minX) / this.cellWidth);
	}

	public int RowAt(float y)
	{
		return (int)((y - this.minY) / this.cellHeight);
	}

	/// <summary>
	/// Two points share a cell only when both column and row indices match; rows are checked only
	/// if the columns agree.
	/// </summary>
	public bool SameCell(ref Vector2D first, ref Vector2D second)
	{
		if (ColumnAt(first.X) != ColumnAt(second.X))
		{
			return false;
		}
		if (RowAt(first.Y) != RowAt(second.Y))
		{
			return false;
		}
		return true;
	}
}
