public struct IndexPair : System.IEquatable<GridPosition>
{
    public int First;
    public int Second;
    public int Extra;
    public IndexPair(int from, int to)
    {
        First = from;
        Second = to;
        // Extra is -2 when no third value is given.
        Extra = -2;
    }
    public IndexPair(int from, int to, int lineNo)
    {
        First = from;
        Second = to;
        Extra = lineNo;
    }
    public Vector33 GetDifference(Vector33[] positions)
    {
        return positions[this.Second] - positions[this.First];
    }
    public override int GetHashCode()
    {
        // Order-sensitive hash: 391 + First*23 + Second. For (2,5) this gives 391+46+5=442, and
        // for (5,2) it gives 391+115+2=508.
        int num = 0x187;
        int num2 = num + this.First.GetHashCode() * 0x17;
        return num2 + this.Second.GetHashCode();
    }
    /// <summary>
    /// Compares against a GridPosition rather than another IndexPair: First must equal Column and
    /// Second must equal albl.
    /// </summary>
    public bool Equals(GridPosition other)
    {
        if (this.First == other.Column)
        {
            return (this.Second == other.albl);
        }
        return false;
    }
    /// <summary>
    /// Reverses the direction, so GetDifference changes sign afterwards.
    /// </summary>
    public void Swap()
    {
        int num = this.First;
        this.First = this.Second;
        this.Second = num;
    }
}
