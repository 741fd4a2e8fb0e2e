namespace FCore.pelleria
{
    /// <summary>
    /// How parts are nested on the platform: by their bounding rectangles, by their convex hulls,
    /// or by their real (irregular) outlines.
    /// </summary>
    public enum NestAlgoritm
    {
        Rectangular,
        Convex,
        Irregular
    }
}
