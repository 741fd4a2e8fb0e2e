/*
 * A three-int grid coordinate with value equality, a component indexer and a helper that picks a
 * component by excluding two values; as a mutable struct, each copy changes independently.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[SuppressMessage("ReSharper", "UnusedMember.Global")]
public partial struct GridIndex : IEquatable<GridIndex>
{
    public int X;
    public int Y;
    public int Z;

    public GridIndex(int scalar) { this.X = this.Y = this.Z = scalar; }

    public GridIndex(int x, int y, int z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    /// <summary>
    /// Returns the first of X, Y and Z whose value differs from both arguments, checking in that
    /// order; Z is returned even if it matches. For example, (3,5,7) with (3,5) gives 7, and
    /// (3,3,3) with (3,4) gives 3.
    /// </summary>
    public int ChooseComponent(int axis0, int axis1)
    {
        if (this.X != axis0 && this.X != axis1)
            return this.X;
        if(this.Y != axis0 && this.Y != axis1)
            return this.Y;
        return this.Z;
    }

    public Boolean Equals(GridIndex oth)
    {
        if (oth.X != X)
            return false;
        if (oth.Y != Y)
            return false;
        return oth.Z == Z;
    }

    /// <summary>
    /// Indices 0, 1 and 2 map to X, Y and Z for both get and set, and any other index throws.
    /// IndexerName exposes the indexer as Data to other .NET languages.
    /// </summary>
    [IndexerName("Data")]
    public int this[int key]
    {
        get
        {
            if (key == 0)
                return X;
            if (key == 1)
                return Y;
            if (key == 2)
                return Z;
            throw new IndexOutOfRangeException("Valid indices are 0, 1 and 2, but not: " + key.ToString());
        }
        set
        {
            if(key == 0)
            {
                X = value;
                return;
            }
            if(key == 1)
            {
                Y = value;
                return;
            }
            if (key == 2)
            {
                Z = value;
                return;
            }
            throw new IndexOutOfRangeException("Valid indices are 0, 1 and 2, not: " + key.ToString());
        }
    }
}
