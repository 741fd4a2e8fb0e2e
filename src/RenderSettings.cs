/*
 * Reference type holding a MouseButtonKind and three ints named row, column and layer, each with
 * its own getter and setter.
 */
using System.Windows.Forms;

internal sealed class RenderSettings : ObjectBase
{
    private MouseButtonKind region;

    private int row;

    private int column;

    private int layer;

    /// <summary>
    /// The constructor goes through the setters. Because this is a class, later setter calls are
    /// seen by every holder of the same instance.
    /// </summary>
    public RenderSettings(MouseButtonKind a, int d, int o, int t)
    {
        SetRegion(a);
        SetRow(d);
        SetColumn(o);
        SetLayer(t);
    }

    public MouseButtonKind GetRegion()
    {
#pragma warning disable
        return this.region;
#pragma warning restore
    }

    public void SetRegion(MouseButtonKind a)
    {
        region = a;
    }

    public int GetRow()
    {
#pragma warning disable
        return this.row;
#pragma warning restore
    }

    public void SetRow(int a)
    {
        row = a;
    }

    public int GetColumn()
    {
#pragma warning disable
        return this.column;
#pragma warning restore
    }

    public void SetColumn(int a)
    {
        column = a;
    }

    public int GetLayer()
    {
#pragma warning disable
        return this.layer;
#pragma warning restore
    }

    public void SetLayer(int a)
    {
        layer = a;
    }
}
