namespace FCore.pelleria
{
    /// <summary>
    /// Order in which nesting places the parts: by footprint area (None, the default), by volume or
    /// by height, largest first.
    /// </summary>
    public enum NestingPartOrder
    {
        None = 0,
        Volume = 1,
        Z_Height = 2
    }
}
