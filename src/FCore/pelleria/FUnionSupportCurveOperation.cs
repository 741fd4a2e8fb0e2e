namespace FCore.pelleria
{
    /// <summary>
    /// How the slicer combines support outlines with part outlines in a layer
    /// (SupportCurveOperationCommand): union joins them, Clip cuts the parts out of the supports,
    /// KeepSeperate keeps supports as separate paths. Union/UnionAll and SeparateSupports are other
    /// names the callers use for the same operations.
    /// </summary>
    public enum FUnionSupportCurveOperation
    {
        union,
        Clip,
        KeepSeperate,
        Union = union,
        UnionAll = union,
        SeparateSupports = KeepSeperate
    }
}
