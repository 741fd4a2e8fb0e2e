/// <summary>
/// Corner (or centre) of the platform where nesting starts placing parts. LeftBottom and RightTop
/// are the names the nesting task uses for BottomLeft and TopRight.
/// </summary>
internal enum NestOrigin2
{
    None = 0,
    Center = 1,
    BottomLeft = 2,
    LeftBottom = BottomLeft,
    BottomRight = 3,
    TopLeft = 4,
    TopRight = 5,
    RightTop = TopRight,
}
