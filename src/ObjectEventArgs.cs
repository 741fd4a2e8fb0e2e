/*
 * Event arguments that carry one untyped payload object through a getter and setter.
 */
using System;

internal sealed class ObjectEventArgs : EventArgs
{
    private object payload;

    public object GetPayload()
    {
        object result = payload;
        return result;
    }

    public void SetPayload(object value)
    {
        payload = value;
    }
}
