using System;
/// <summary>The nesting origin on the build plate, in millimetres.</summary>
[Serializable]
public sealed class OriginPoint
{
    public float x_mm;
    public float y_mm;
}
