/*
 * Collects partially covered pixels for each row from an encoder's callbacks, and drops fully
 * covered and empty values. WriteRepeat spans longer than one pixel go into a per-row span list,
 * in pieces of at most 255 pixels. Single pixels and literal bytes become individual records in a
 * second per-row list. Row lists are created only when first written, so rows with no partial
 * coverage stay null. The file also holds a bitmap item that scales to panel width, an icon
 * drawer, and a command target that removes or re-adds a nest area on a machine.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Both row arrays are sized to height in the constructor, so every row argument must lie in [0,
/// height). Arrays passed to SetSegments or SetRuns replace them without that sizing.
/// </summary>
class SegmentTable : BaseEncoder
{
    private int width;//width pixellerin
    private int height;//height pixellerin
    private int depth;
    private List<SegmentRange>[] spans_y;
    private List<PackedRecord>[] anti_aliasing;
    private List<ByteWriterBase> entries = new List<ByteWriterBase>();
    public SegmentTable(int width, int height)
    {
        this.width = width;
        this.height = height;
        spans_y = new List<SegmentRange>[height];
        anti_aliasing = new List<PackedRecord>[height];
    }
    public int Width
    {
        get { return width; }
    }
    public int Height
    {
        get { return height; }
    }
    public List<ByteWriterBase> Entries
    {
        get { return entries; }
        set { entries = value; }
    }
    public bool IsReadOnly
    {
        get { return true; }
    }
    public int Depth
    {
        get { return depth; }
        set { depth = value; }
    }
    public List<SegmentRange>[] GetSegments()
    {
        return spans_y;
    }
    public void SetSegments(List<SegmentRange>[] segments)
    {
        spans_y = segments;
    }
    public List<PackedRecord>[] GetRuns()
    {
        return anti_aliasing;
    }
    public void SetRuns(List<PackedRecord>[] runs)
    {
        anti_aliasing = runs;
    }
    public byte[] GetData()
    {
        return new byte[] { };
    }
    /// <summary>
    /// x2 is inclusive, so the length is x2 - x1 + 1. The value is packed first, and a packed 0 or
    /// 255 stores nothing. A one-pixel run becomes a single record rather than a span.
    /// </summary>
    public void AddRun(int x1, int y, int x2, byte value, bool flag, ref long position, ref long length)
    {
        byte col = PixelPacker.Pack(value);
        if (col == 255 || col == 0) { return; }
        var l = x2 - x1 + 1;
        if (l == 1)
        {
            if (GetRuns()[y] == null)
            {
                GetRuns()[y] = new List<PackedRecord>();
            }
            GetRuns()[y].Add(new PackedRecord { Index = x1, Flags = col });
            return;
        }
        if (GetSegments()[y] == null) { GetSegments()[y] = new List<SegmentRange>(); };

        // Splits long spans into 255-pixel pieces. For x1=10 and x2=600, l=591 gives (10,255),
        // (265,255) and then (520,81) after the loop.
        while (l > 255)
        {
            GetSegments()[y].Add(new SegmentRange(x1, 255, col));
            x1 += 255;
            l -= 255;
        }
        GetSegments()[y].Add(new SegmentRange(x1, l, col));
    }
    /// <summary>
    /// Packs each byte from data[offset] onwards and records its x position only when the packed
    /// cover is strictly between 0 and 255. Because of the do-while, the first byte is handled
    /// before count is tested.
    /// </summary>
    public void AddLiteralRun(int x1, int y, int count, byte[] data, int offset, bool flag, ref long position, ref long length)
    {
        if (GetRuns()[y] == null)
        {
            GetRuns()[y] = new List<PackedRecord>();
        }

        var x = x1;

        //begin
        do
        {
            var cover = PixelPacker.Pack(data[offset]);
            if (cover > 0)
            {
                //eğer bu önemli bir cover ise
                if (cover < 255)
                {
                    GetRuns()[y].Add(new PackedRecord { Index = x, Flags = cover });
                }
            }
            x++;
            offset++;
        } while (--count != 0);
    }
    /// <summary>
    /// Shrinks both lists for a finished row to their used size. Rows that never received data are
    /// skipped.
    /// </summary>
    public void TrimSegment(int row)
    {
        if (GetSegments()[row] != null) { GetSegments()[row].TrimExcess(); }

        if (GetRuns()[row] != null) { GetRuns()[row].TrimExcess(); }
    }
    private void ClearSegments()
    {
        if (GetSegments() != null) { SetSegments(null); }
    }
    public override void EndRow(int row)
    {

    }
    public void Reset()
    {

    }
    public void Initialize(ItemPool pool, int size)
    {

    }

    /// <summary>
    /// These overrides map the base encoder interface onto the methods above. Row begin and end do
    /// nothing, IsPrecomputed reports true, and GetBytes yields an empty array.
    /// </summary>
    public override int GetRowCount() => Height;
    public override void BeginRow(int row) { }
    public override void WriteRepeat(int startX, int row, int endX, byte value, bool gray, ref long runCount, ref long valueSum) => AddRun(startX, row, endX, value, gray, ref runCount, ref valueSum);
    public override void WriteLiteral(int x, int row, int count, byte[] data, int offset, bool gray, ref long runCount, ref long valueSum) => AddLiteralRun(x, row, count, data, offset, gray, ref runCount, ref valueSum);
    public override bool IsPrecomputed() => IsReadOnly;
    public override byte[] GetBytes() => GetData();
    public override void ReturnToPool(ItemPool pool, int key) => Initialize(pool, key);
}
class BitmapElement : ContentItem
{
    private SKBitmap bitmap;
    private SKSize cachedSize = SKSize.Empty;
    public BitmapElement(SKBitmap bitmap)
    {
        SetBitmap(bitmap);
    }
    public SKBitmap GetBitmap()
    {
        return bitmap;
    }
    public void SetBitmap(SKBitmap bitmap)
    {
        this.bitmap = bitmap;
    }
    public override void Draw(ContentPanel panel, SKCanvas canvas, SKRect rect)
    {
        SKBitmap scaled = DrawingHelpers.ScaleToWidth(bitmap, (int)panel.GetContentWidth());
        canvas.DrawBitmap(scaled, rect);
        // The helper may return the held bitmap itself. Only a new scaled copy is disposed, so the
        // stored bitmap stays usable.
        if (scaled != bitmap) { scaled.Dispose(); }
    }
    public override SKSize Measure(ContentPanel panel)
    {
		if (cachedSize != SKSize.Empty) { return cachedSize; }
		// Height keeps the aspect ratio: a 200x100 bitmap on a 400-wide panel measures 400x200.
		// The size is computed once and returned on later calls unless it equals SKSize.Empty.
		cachedSize = new SKSize(panel.GetContentWidth(), GetBitmap().Height * panel.GetContentWidth() / GetBitmap().Width);
		return cachedSize;
    }
}
class LineDrawing : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDotGrid(GetContrastColor(), OutlineWidth);

        SKPoint[] points =
        {
            
            new SKPoint(0.4f, 0.4f),
            new SKPoint(0.9f, 0.6f),
            new SKPoint(0.6f, 0.9f)
                
        };

        // The 3-wide contrast line is drawn before the filled triangle. The 2-wide inverse line is
        // drawn last, over most of it.
        DrawLine(0.7f, 0.7f, 1f, 1f, GetContrastColor(), 3);
        DrawPolygon(points, GetInverseContrastColor(), true, "KomŸr Tekno SultanlŸk", 1f);
        DrawLine(0.7f, 0.7f, 0.95f, 0.95f, GetInverseContrastColor(), 2);
    }
}
class NestAreaEditor : CreationTimestamp, ICommandTarget
{
    private FCore.pelleria.public_objects.NestArea area;
    private FCore.pelleria.Machine machine;
    public NestAreaEditor(FCore.pelleria.public_objects.NestArea na, FCore.pelleria.Machine machine)
    {
        SetArea(na);
        SetMachine(machine);
    }
    public FCore.pelleria.public_objects.NestArea GetArea()
    {
        return area;
    }
    public void SetArea(FCore.pelleria.public_objects.NestArea na)
    {
        area = na;
    }
    public FCore.pelleria.Machine GetMachine()
    {
        return machine;
    }
    public void SetMachine(FCore.pelleria.Machine ma)
    {
        machine = ma;
    }
    public void RemoveArea()
    { 
        // The list is created lazily, so both add and remove work on a machine with no areas yet.
        // Removing an area that is not in the list changes nothing but still publishes the change
        // event.
        if(GetMachine().nestareas == null) 
        {
            GetMachine().nestareas = new List<FCore.pelleria.public_objects.NestArea>();
        }
        GetMachine().nestareas.Remove(GetArea());
        MessageBus.GetInstance().Publish(new ChangeEvent());
    }
    public void AddArea()
    {
        if (GetMachine().nestareas == null)
        {
            GetMachine().nestareas = new List<FCore.pelleria.public_objects.NestArea>();
        }
        // No duplicate check is made, so adding the same area twice stores it twice.
        GetMachine().nestareas.Add(GetArea());
        MessageBus.GetInstance().Publish(new ChangeEvent());
    }
    public void Refresh()
    {
        RemoveArea();
    }
    public string GetDisplayName()
    {
        return "Oluklar/Yuvalar - " + GetArea().Name;
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RemoveArea();

    void ICommandTarget.UpdateReverse() => AddArea();

    void ICommandTarget.Shutdown() => Refresh();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
