using SkiaSharp;

/// <summary>The line's colour and end point under the names the line batches use.</summary>
public partial struct ArrowLine
{
    public SKColor LineColor => ColorD;

    public SKColor Color => ColorD;

    public Vector3 EndPoint => End;
}
