/*
 * Event arguments carrying one untyped value through get and set.
 */
using System;

class FileOpenedEventArgs : EventArgs
{
    private object value;
    public object GetValue() { return value; }

    public void SetValue(object value) { this.value = value; }
}
