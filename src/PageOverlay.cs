/*
 * Holds data gathered for a debug overlay. RenderOverlay first flushes DebugDraw, then builds a
 * red ArrowSegment from start to end of each edge pair, then recolours and marks two of the
 * triangle lists.
 */
using SkiaSharp;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
class PageOverlay
{
    public bool isActive = false;
    public string label = string.Empty;
    public Mesh owner = null;
    public List<Mesh> sources = new List<Mesh>();
    public Vector33 startTime;
    public Vector33 endTime;
    public List<EdgePair> points = new List<EdgePair>();
    public List<Triangle6> redItems = new List<Triangle6>();
    public List<Triangle6> greenItems = new List<Triangle6>();
    public List<Triangle6> pinkItems = new List<Triangle6>();
    public int columnCount = 0;
    public int rowCount = 0;
    public void RenderOverlay()
    {
        DebugDraw.FlushAll();
        foreach (EdgePair tt in points)
        {
            ArrowSegment ttttt = new ArrowSegment(ListUtil.ToPoint(tt.Start), ListUtil.ToPoint(tt.End), SKColors.Red, null, 4f, false, false); 
        }

        // The colours do not follow the list names: redItems become green and greenItems become
        // pale violet red, while pinkItems, columnCount and rowCount are not read here.
        foreach (Triangle6 tt in redItems)
        {
            tt.SetColor(SKColors.Green);
            tt.IsMarked = true;
        }

        foreach (Triangle6 tt in greenItems)
        {
            tt.SetColor(SKColors.PaleVioletRed);
            tt.IsMarked = true;
        }
    }
    
}
