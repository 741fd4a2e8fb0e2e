using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

internal struct LongRect {
    public long Left;
    public long Top;
    public long Right;
    public long Bottom;
    public LongRect(long left, long top, long right, long bottom) {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
}
