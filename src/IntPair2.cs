/*
 * Mutable value type holding two ints, set through the constructor or through the setters.
 */
using FCore.exceptions;
using FCore.pelleria;
using FCore.objects;
using OpenTK.Mathematics;

internal struct IntPair2
{
    private int first;

    private int second;

    public IntPair2(int a, int d)
    {
        SetFirst(a);
        SetSecond(d);
    }

    public readonly int GetFirst()
    {
#pragma warning disable
        return this.first;
#pragma warning restore
    }

    /// <summary>
    /// Because this is a struct, a setter called on a copy, such as one returned by a collection
    /// indexer, leaves the original pair unchanged.
    /// </summary>
    public void SetFirst(int a)
    {
        first = a;
    }

    public readonly int GetSecond()
    {
#pragma warning disable
        return this.second;
#pragma warning restore
    }

    public void SetSecond(int a)
    {
        second = a;
    }
}
