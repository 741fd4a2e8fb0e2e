/*
 * Plain holder for a mode byte, row, column and depth values, a list of Vector2 items and a
 * LongPoint array. Each field has one getter and one setter, with no checks on them.
 */
using System.Collections.Generic;

internal sealed class GridState
{
	private byte mode;

	private int row;

	private int column;

	private int depth;

	private List<Vector2> items;

	private LongPoint[] cells;

	public byte GetMode()
	{
		return mode;
	}

	public void SetMode(byte value)
	{
		mode = value;
	}

	public int GetRow()
	{
		return row;
	}

	public void SetRow(int value)
	{
		row = value;
	}

	public int GetColumn()
	{
		return column;
	}

	public void SetColumn(int value)
	{
		column = value;
	}

	public int GetDepth()
	{
		return depth;
	}

	public void SetDepth(int value)
	{
		depth = value;
	}

	public List<Vector2> GetItems()
	{
		return items;
	}

	/// <summary>
	/// Stores the caller's list reference, so later changes to that list show through here.
	/// </summary>
	public void SetItems(List<Vector2> value)
	{
		items = value;
	}

	public LongPoint[] GetCells()
	{
		return cells;
	}

	public void SetCells(LongPoint[] value)
	{
		cells = value;
	}
}
