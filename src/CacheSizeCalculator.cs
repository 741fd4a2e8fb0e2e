using SkiaSharp;
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
class CacheSizeCalculator : BuildLayer
{
    public CacheSizeCalculator(int index, float z, float thickness, string filename = null) : base(index, z, thickness, filename)
    {
    }

    #region Overrides of BuildLayer
    public override void Dispose()
    {
       
    }

    public override long GetEstimatedSize()
    {

        var _buffers = GetItems();
        // Counts 16 bytes per point (8 × 2). For example, 1,000 points give 16,000.
        return _buffers.Sum(x => x.points.Count) * 8 * 2;
    }
    #endregion
}
