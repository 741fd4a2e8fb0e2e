using FCore.objects;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;

public struct GridPosition : System.IEquatable<GridPosition>
{
    public float offsetX;
    public float offsetY;
    public int row;
    public int column;
    public int rowSpan;
    public int columnSpan;
    public bool isHidden;
    public bool isLocked;
    public bool isSelected;
    private Vector3 minSize;
    private Vector3 maxSize;
    public Vector3 position;
    public Vector3 origin;

    /// <summary>
    /// Every field is set here because a struct constructor has to set all of them; sizes, origin
    /// and offsets start at zero.
    /// </summary>
    public GridPosition(int row, int column)
    {
        this.row = row;
        this.column = column;
        this.position = new Vector3();
        this.rowSpan = 0;
        this.columnSpan = 0;
        this.isHidden = false;
        this.isLocked = false;
        this.isSelected = false;
        this.SetMinSize(new Vector3());
        this.SetMaxSize(new Vector3());
        this.origin = new Vector3();
        this.offsetX = 0.0f;
        this.offsetY = 0.0f;
    }

    public readonly Vector3 GetMinSize() => this.minSize;

    public void SetMinSize(Vector3 value) => this.minSize = value;

    public readonly Vector3 GetMaxSize() => this.maxSize;

    public void SetMaxSize(Vector3 value) => this.maxSize = value;

    /// <summary>
    /// The hash uses only row and column, matching Equals; spans, sizes, offsets and flags don't
    /// count toward identity.
    /// </summary>
    public override int GetHashCode() => (391 + this.row.GetHashCode()) * 23 + this.column.GetHashCode();

    /// <summary>
    /// Two positions in the same cell are equal even if their offsets, spans or flags differ.
    /// </summary>
    public bool Equals(GridPosition other) => this.row == other.row && this.column == other.column;
}
