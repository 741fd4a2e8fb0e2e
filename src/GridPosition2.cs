/*
 * Pairs a layer index, X, with a geometry index, Y.
 */
using SkiaSharp;

struct GridPosition2
{
    public int X, Y;

    public GridPosition2(int layerIndex, int geometryIndex)
    {
        this.X = layerIndex;
        this.Y = geometryIndex;
    }
}
