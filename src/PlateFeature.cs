/*
 * Plate features, numbered from zero and starting at Disk.
 */
#nullable enable
internal enum PlateFeature
{
    Disk,    MirrorDisk,    Orientation,    Tips,    BasePlate,    UnifyMesh,    Profile,    Placement
}
