namespace FCore.pelleria
{
    /// <summary>
    /// Structure the volume (hex fill) support tool builds inside a volume, after the volume
    /// support kinds of the program (FCore.dgn.Support.VolumeSupport.Basic, .Cross, .LargeLattice,
    /// .Mesh).
    /// </summary>
    public enum VolumeSupportType
    {
        Basic,
        Cross,
        LargeLattice,
        Mesh
    }
}
