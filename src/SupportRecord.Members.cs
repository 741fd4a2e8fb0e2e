/// <summary>
/// The names the support lattice uses for a <see cref="SupportRecord"/>: the lattice cell
/// (x, y, z) it belongs to and the surface point and normal it supports, in the constructor's
/// order. Position and Normal return the fields by reference so they can be passed as ref.
/// </summary>
sealed partial class SupportRecord
{
    public int CellX
    {
        get => Index;
        set => Index = value;
    }

    public int CellY
    {
        get => Column;
        set => Column = value;
    }

    public int CellZ
    {
        get => Row;
        set => Row = value;
    }

    public ref global::Vector3 Position => ref Start;
    public ref global::Vector3 Normal => ref End;
}
