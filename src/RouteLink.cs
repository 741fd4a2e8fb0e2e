/// <summary>
/// Mutable segment from Start to End carrying a slot index and two turn values. Flip swaps the
/// endpoints and swaps Turn with NextTurn in place, then returns the changed copy. IsBlocked treats
/// Slot -1 as never blocked. Otherwise it asks GeometryHelpers2.IsRightOf, given a zero first
/// vector and the direction End − Start, about the slot's start position taken in XY. BuildBoundary
/// lifts both ends to 3D with percentage as Z to build an ArrowSegment.
/// </summary>
internal struct RouteLink
{
    public DoublePoint Start;
    public DoublePoint End;
    public int Slot;
    public int Turn;
    public int NextTurn;

    public RouteLink(DoublePoint start, DoublePoint end, int slot, int turn, int nextTurn)
    {
        this.Start = start;
        this.End = end;
        this.Slot = slot;
        this.Turn = turn;
        this.NextTurn = nextTurn;
    }

    public RouteLink Flip()
    {
        var t1 = this.Start;
        this.Start = this.End;
        this.End = t1;

        var t2 = this.Turn;
        this.Turn = this.NextTurn;
        this.NextTurn = t2;

        return this;
    }

    public void SetValues(DoublePoint start, DoublePoint end, int slot, int turn, int nextTurn)
    {
        this.Start = start;
        this.End = end;
        this.Slot = slot;
        this.Turn = turn;
        this.NextTurn = nextTurn;
    }

    public bool IsBlocked(Vector33[] enabledStartPositions)
    {
        Vector2 epsilon = Vector2.Zero;
        if (this.Slot == -1)
        {
            return false;
        }

        return GeometryHelpers2.IsRightOf(epsilon, ListUtil.ToVector(this.End - this.Start), enabledStartPositions[this.Slot].Xy());
    }

    public ArrowSegment BuildBoundary(double percentage, SkiaSharp.SKColor color, float lineSize)
    {
        var start = ListUtil.ToFloatVector(new Point3D2(this.Start.X, this.Start.Y, percentage));
        var end = ListUtil.ToFloatVector(new Point3D2(this.End.X, this.End.Y, percentage));
        return new ArrowSegment(start, end, color, (string)null, lineSize, true, false);
    }
}
