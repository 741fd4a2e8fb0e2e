/*
 * A grid cell position holding column and row, spans, selection flags, four vectors and float
 * offsets. Equality and hashing use Column and Row alone, so two positions in the same cell are
 * equal whatever their spans or vectors. A second set of lowercase properties and min/max size
 * methods reads and writes the same storage as the capitalized members. The exceptions are
 * isHidden and isLocked, which have fields of their own.
 */
using System;

public partial struct GridPosition : IEquatable<GridPosition>
{
    public float PositionX;
    public float PositionY;
    public int Column;
    public int Row;
    public int ColumnSpan;
    public int RowSpan;
    public bool IsActive;
    public bool IsSelected;
    private Vector33 m_primary;
    private Vector33 m_secondary;
    public Vector33 Origin;
    public Vector33 Extent;

    /// <summary>
    /// Takes only column and row; the remaining public members and both private vectors start at
    /// zero, false or default.
    /// </summary>
    public GridPosition(int column, int row)
    {
        Column = column;
        Row = row;
        Origin = default(Vector33);
        ColumnSpan = 0;
        RowSpan = 0;
        IsActive = false;
        IsSelected = false;
        SetPrimary(default(Vector33));
        SetSecondary(default(Vector33));
        Extent = default(Vector33);
        PositionX = 0f;
        PositionY = 0f;
    }

    public readonly Vector33 GetPrimary()
    {
        return m_primary;
    }

    public void SetPrimary(Vector33 value)
    {
        m_primary = value;
    }

    public readonly Vector33 GetSecondary()
    {
        return m_secondary;
    }

    public void SetSecondary(Vector33 value)
    {
        m_secondary = value;
    }

    /// <summary>
    /// Built from Column and Row only, matching Equals: Column 2 and Row 3 give (391 + 2) * 23 + 3
    /// = 9042.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 391;
        return (hash + Column.GetHashCode()) * 23 + Row.GetHashCode();
    }

    public bool Equals(GridPosition other)
    {
        if (Column == other.Column && Row == other.Row)
        {
            return true;
        }
        return false;
    }

    // The names the other copy (LayoutElement.cs) gave the same fields, matched by their order there:
    // row/column are the first/second constructor values (Column/Row here), rowSpan/columnSpan
    // are ColumnSpan/RowSpan, position/origin are Origin/Extent, min/max size are the primary and
    // secondary vectors, offsetX/offsetY are PositionX/PositionY. Mesh.cs and the edge struct
    // Bounds use these names.
    private bool m_hidden;
    private bool m_locked;

    public int row { readonly get { return Column; } set { Column = value; } }

    public int column { readonly get { return Row; } set { Row = value; } }

    public int rowSpan { readonly get { return ColumnSpan; } set { ColumnSpan = value; } }

    public int columnSpan { readonly get { return RowSpan; } set { RowSpan = value; } }

    public Vector33 position { readonly get { return Origin; } set { Origin = value; } }

    public Vector33 origin { readonly get { return Extent; } set { Extent = value; } }

    public float offsetX { readonly get { return PositionX; } set { PositionX = value; } }

    public float offsetY { readonly get { return PositionY; } set { PositionY = value; } }

    public bool isSelected { readonly get { return IsSelected; } set { IsSelected = value; } }

    /// <summary>
    /// Backed by m_hidden, which is separate from IsActive.
    /// </summary>
    public bool isHidden { readonly get { return m_hidden; } set { m_hidden = value; } }

    public bool isLocked { readonly get { return m_locked; } set { m_locked = value; } }

    /// <summary>
    /// Reads m_primary, the same field as GetPrimary, so a value set through either setter comes
    /// back through both getters.
    /// </summary>
    public readonly Vector33 GetMinSize()
    {
        return m_primary;
    }

    public void SetMinSize(Vector33 value)
    {
        m_primary = value;
    }

    public readonly Vector33 GetMaxSize()
    {
        return m_secondary;
    }

    public void SetMaxSize(Vector33 value)
    {
        m_secondary = value;
    }
}
