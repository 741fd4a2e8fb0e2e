/*
 * Event data carrying two integers. The constructor stores both through their setters, and each
 * value can be read or replaced later through its own getter and setter.
 */
using System;

internal sealed class DualValueEventArgs : EventArgs
{
    private int first;
    private int second;

    public DualValueEventArgs(int firstValue, int secondValue)
    {
        SetFirstValue(firstValue);
        SetSecondValue(secondValue);
    }

    public int FirstValue()
    {
        return first;
    }

    public void SetFirstValue(int value)
    {
        first = value;
    }

    public int SecondValue()
    {
        return second;
    }

    public void SetSecondValue(int value)
    {
        second = value;
    }
}
