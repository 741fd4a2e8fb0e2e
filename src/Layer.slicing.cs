using System.Collections.Generic;

/// <summary>Names the raster layers use for the layer's contours.</summary>
public abstract partial class Layer
{
    public void SetContours(List<Contour> contours) => SetItems(contours);
}
