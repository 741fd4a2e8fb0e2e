namespace FCore.objects
{
    /// <summary>
    /// Cross-section of a support beam: a cylinder (NormalNode is the same round section) or a
    /// prism with 3 to 6 flanges. Written to files as an int.
    /// </summary>
    public enum FSupportGeometryType
    {
        Cylinder,
        NormalNode,
        Flange3,
        Flange4,
        Flange5,
        Flange6
    }
}
