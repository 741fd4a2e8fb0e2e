/*
 * Event data holding a row and a column; the constructor stores both through the setters, and
 * either can be replaced later.
 */
using System;

#pragma warning disable 1591
internal sealed class CellEventArgs : EventArgs
{
    private int row;

    private int column;

    public CellEventArgs(int row, int column)
    {
        SetRow(row);
        SetColumn(column);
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
}

#pragma warning restore 1591
