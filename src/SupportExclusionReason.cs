/*
 * Reasons a support is excluded, with Unknown at zero; values are implicit, so the order of
 * members sets each number.
 */
#nullable enable
public enum SupportExclusionReason
{
    Unknown,
    InsideOtherMesh,
    GlobalFilterBothCritical,
    GlobalFilterNearIsCritical,
    GlobalFilterPIsCritical,
    GlobalFilter1,
    GlobalFilter2,
    GlobalFilter3,
    GlobalFilter4,
    IntersectionTopBeam,
    SmallInternalSupportCouldNotAddStutt,
    UserDisabledInternalSupports,
    InternalSupportEntirelyInsideOtherMesh,
    NoSupportRegion
}
