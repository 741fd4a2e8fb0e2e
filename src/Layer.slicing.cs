using System.Collections.Generic;

/// <summary>Names the raster layers use for the layer's contours.</summary>
public abstract partial class Layer
{
    public void SetContours(List<Contour> contours) => SetItems(contours);

    /// <summary>The layer's 2.5D data: its contours, which a format layer rasterises itself.</summary>
    public List<Contour> GetData25D() => GetItems();

    public void SupplyLayer25DData(List<Contour> contours) => AssignItems(contours);

    public void qvj(List<Contour> contours) => AssignItems(contours);

    /// <summary>Z of the top of the layer (after asdw index, asdy centre and asdz thickness).</summary>
    public float asea => TopMm;
}
