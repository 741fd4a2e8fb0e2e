using System.Collections.Generic;

/// <summary>Names the raster layers use for the layer's contours.</summary>
public abstract partial class Layer
{
    public void SetContours(List<Contour> contours) => SetItems(contours);

    /// <summary>The layer's 2.5D data: its contours, which a format layer rasterises itself.</summary>
    public List<Contour> GetData25D() => GetItems();

    public void SupplyLayer25DData(List<Contour> contours) => AssignItems(contours);

    public void AssignContours(List<Contour> contours) => AssignItems(contours);
}
