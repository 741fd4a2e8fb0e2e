/// <summary>
/// One layer of an adaptive or formula layer plan: its thickness, the Z of its middle, its index,
/// the steepest surface it cuts (largest normal Z) and the largest thickness that surface allows.
/// Thin plan layers are merged into thicker print layers.
/// </summary>
public class BatchItem
{
    public BatchItem(float thickness, float height, int index)
    {
        Thickness = thickness;
        Height = height;
        Index = index;
        AllowedThickness = thickness;
    }

    /// <summary>Layer thickness (mm).</summary>
    public float Thickness { get; set; }

    /// <summary>Z of the middle of the layer (mm).</summary>
    public float Height { get; set; }

    public int Index { get; set; }

    /// <summary>Largest surface normal Z met in the layer.</summary>
    public float MaxNormalZ { get; set; }

    /// <summary>Largest thickness the surfaces in the layer allow.</summary>
    public float AllowedThickness { get; set; }

    /// <summary>Z of the bottom of the layer.</summary>
    public float GetBottomZ() => Height - Thickness / 2f;

    /// <summary>Z of the top of the layer.</summary>
    public float GetTopZ() => Height + Thickness / 2f;

    /// <summary>A copy.</summary>
    public BatchItem Clone()
    {
        BatchItem copy = new BatchItem(Thickness, Height, Index);
        copy.MaxNormalZ = MaxNormalZ;
        copy.AllowedThickness = AllowedThickness;
        return copy;
    }

    /// <summary>
    /// Adds the next layer on top of this one: the thickness grows, the middle moves up, and the
    /// steepest normal and the smaller allowed thickness are kept.
    /// </summary>
    public void Merge(BatchItem next)
    {
        float bottom = GetBottomZ();
        float top = System.Math.Max(GetTopZ(), next.GetTopZ());
        Thickness = top - bottom;
        Height = bottom + Thickness / 2f;
        MaxNormalZ = System.Math.Max(MaxNormalZ, next.MaxNormalZ);
        AllowedThickness = System.Math.Min(AllowedThickness, next.AllowedThickness);
    }
}
