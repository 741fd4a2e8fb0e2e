/// <summary>Polygon drawing mode; values are OpenGL's (POINT, LINE, FILL) so a cast to OpenTK's PolygonMode keeps them.</summary>
public enum PolygonMode2
{
    Point = 0x1B00,
    Line = 0x1B01,
    Fill = 0x1B02,
}
