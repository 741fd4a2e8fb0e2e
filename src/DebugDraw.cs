/*
 * Collects debug geometry into static batches of colored segments, thick lines and colored points,
 * plus text images keyed by world position, and draws them all in DrawDebugOverlay unless the
 * scene is paused. Callers queue primitives through the Add methods. The Flush methods empty the
 * batches only while a debugger is attached, and DisposeBatches ends them regardless. Log keeps a
 * capped text history, and WriteCrashReport writes exception text to a file in the data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SkiaSharp;

internal static partial class DebugDraw
{
    /// <summary>
    /// All outline helpers feed this batch, created with room for 10000 entries.
    /// </summary>
    public static ColoredLineBuffer PrimaryLineBatch = new ColoredLineBuffer(10000, EncodedStringTable.LookupString(-2032514250));
    public static ThickLineRenderer ThickLineBatch = new ThickLineRenderer(10000, 0.01f, EncodedStringTable.LookupString(-2032514304), false);
    /// <summary>
    /// Point batch sized for one million points, far more than the line batches.
    /// </summary>
    public static ColorMesh PointBatch = new ColorMesh(1000000, EncodedStringTable.LookupString(-2032514194));

    private static Dictionary<Vector33, ImageHolder> texturedictionary = new Dictionary<Vector33, ImageHolder>();
    /// <summary>
    /// Entries appended by Log, shaped as "(time): message  ==&gt;&gt;  sender"; the whole list is
    /// cleared once it holds more than 2000.
    /// </summary>
    static public List<string> CP_HISTORY = new List<string>();
    public static bool IsLogging = false;

    private static Dictionary<string, Stopwatch> __debugstopwatches = new Dictionary<string, Stopwatch>();

    static public void TraceThreadName(string s)
    {
        _ = System.Threading.Thread.CurrentThread.Name;
    }

    static public void CheckDebugger()
    {
        _ = System.Diagnostics.Debugger.IsAttached;
    }

    static public void AddSegment(ArrowSegment l)
    {
        PrimaryLineBatch.AddSegment(l);
    }

    static public void AddSegment(Vector33 a, Vector33 b)
    {
        PrimaryLineBatch.AddSegment(a, b);
    }

    static public void AddSegment(Vector33 a, Vector33 b, SKColor c)
    {
        PrimaryLineBatch.AddSegment(a, b, c);
    }

    /// <summary>
    /// Emits four edges at constant depth z: bottom, top, left, then right, built from the
    /// rectangle's Left/Right/Top/Bottom edges.
    /// </summary>
    public static void AddRectOutline(SKRect r, float z)
    {
        PrimaryLineBatch.AddSegment(new Vector33(r.Left, r.Bottom, z), new Vector33(r.Right, r.Bottom, z));
        PrimaryLineBatch.AddSegment(new Vector33(r.Left, r.Top, z), new Vector33(r.Right, r.Top, z));
        PrimaryLineBatch.AddSegment(new Vector33(r.Left, r.Bottom, z), new Vector33(r.Left, r.Top, z));
        PrimaryLineBatch.AddSegment(new Vector33(r.Right, r.Bottom, z), new Vector33(r.Right, r.Top, z));
    }

    /// <summary>
    /// Same four edges as AddRectOutline, but the corners come from X/Y plus Width/Height.
    /// </summary>
    public static void AddBoxOutline(SheetRegion r, float z)
    {
        PrimaryLineBatch.AddSegment(new Vector33(r.X, r.Y, z), new Vector33(r.X + r.Width, r.Y, z));
        PrimaryLineBatch.AddSegment(new Vector33(r.X, r.Y + r.Height, z), new Vector33(r.X + r.Width, r.Y + r.Height, z));
        PrimaryLineBatch.AddSegment(new Vector33(r.X, r.Y, z), new Vector33(r.X, r.Y + r.Height, z));
        PrimaryLineBatch.AddSegment(new Vector33(r.X + r.Width, r.Y, z), new Vector33(r.X + r.Width, r.Y + r.Height, z));
    }

    static public void AddSegments(List<ArrowSegment> l)
    {
        PrimaryLineBatch.AddSegments(l);
    }

    static public void AddPolygonOutline(List<Vector33> l, SKColor c, bool bClosed)
    {
        // An open outline of n points gives n-1 segments; a closed one gives n, with the last edge
        // wrapping back to point 0. For 4 closed points the edges are 0-1, 1-2, 2-3, 3-0. An empty
        // list runs the loop zero times, and a single closed point yields one zero-length segment.
        int lc = l.Count - 1;
        if (bClosed) lc = l.Count;

        for (int i = 0; i < lc; i++)
        {
            int j = i + 1;
            if (i == l.Count - 1) j = 0;
            AddSegment(new ArrowSegment(new Vector33((float)l[i].X, (float)l[i].Y, (float)l[i].Z),
                new Vector33((float)l[j].X, (float)l[j].Y, (float)l[j].Z), c, null, 1f, false, false));
        }
    }

    /// <summary>
    /// Same edge counting as the Vector33 overload, but every vertex is placed at the shared depth
    /// z.
    /// </summary>
    static public void AddPolygonOutline(List<DoublePoint> l, float z, SKColor c, bool bClosed)
    {
        int lc = l.Count - 1;
        if (bClosed) lc = l.Count;

        for (int i = 0; i < lc; i++)
        {
            int j = i + 1;
            if (i == l.Count - 1) j = 0;
            AddSegment(new ArrowSegment(new Vector33((float)l[i].X, (float)l[i].Y, z), new Vector33((float)l[j].X, (float)l[j].Y, z), c, null, 1f, false, false));
        }
    }

    static public void AddOffsetPolygonOutline(List<Point2F> l, float z, SKColor c, float xoffs, float yoffs)
    {
        // Always closed: n points give n segments, each vertex shifted by the offsets. With xoffs
        // 5, point (1,2) is drawn at (6,2+yoffs).
        for (int i = 0; i < l.Count; i++)
        {
            int j = i + 1;
            if (i == l.Count - 1) j = 0;
            AddSegment(new ArrowSegment(new Vector33((float)l[i].X + xoffs, (float)l[i].Y + yoffs, z), new Vector33((float)l[j].X + xoffs, (float)l[j].Y + yoffs, z), c, null, 1f, false, false));
        }
    }

    static public void AddPoint(Vector33 p, bool only3d, SKColor? b, float size, string address)
    {
        // A null color falls back to black. Only the position and color reach the batch.
        if (b == null) b = SKColors.Black;

        PointBatch.Add(p, b.Value);
    }

    static public void AddThickLine(Vector33 a, Vector33 b, Vector33 c)
    {
        ThickLineBatch.Add(a, b, c);
    }

    static public void AddThickLine(MeshModel prim, int m, Guid guid)
    {
        // Face m of the model is converted by CreateFace and queued as a thick line.
        Triangle6 line = prim.CreateFace(m, guid);
        ThickLineBatch.Add(line);
    }

    static public void LoadBitmap(string text, string name, Vector33 position, SKColor color)
    {
        // Text is rendered at size 10 on a transparent background, and the using block disposes
        // the SKBitmap once the ImageHolder has been built.
        using (SKBitmap bitmap = DrawingHelpers.RenderTextImage(text, ColorPalette.GetFont(text), 10f, SKColors.Transparent, color, 0f, false))
        {
            // Dictionary.Add throws if this position already has an image, so each position holds
            // one label until DisposeCachedBitmaps clears them.
            texturedictionary.Add(position, new ImageHolder(bitmap, name));
        }
    }

    static public void FlushPrimaryBatch()
    {
        // Without an attached debugger the batch is left untouched and keeps its contents.
        if (Debugger.IsAttached == false) return;
        PrimaryLineBatch.Reset();
    }

    static public void FlushPointBatch()
    {
        if (Debugger.IsAttached == false) return;
        PointBatch.Clear();
    }

    static public void FlushThickLineBatch()
    {
        if (Debugger.IsAttached == false) return;
        ThickLineBatch.Clear();
    }

    static public void DisposeCachedBitmaps()
    {
        // Ends every ImageHolder before clearing, so no cached image is dropped without being
        // ended.
        if (Debugger.IsAttached == false) return;

        foreach (var t in texturedictionary)
        {
            t.Value.End();
        }
        texturedictionary.Clear();
    }

    static public void FlushAll()
    {
        // Each call below repeats the debugger check. Thick lines are flushed first, then points,
        // then primary segments.
        if (Debugger.IsAttached == false) return;
        FlushThickLineBatch();
        FlushPointBatch();
        FlushPrimaryBatch();
    }

    static public void DisposeBatches()
    {
        // No debugger check here, unlike the Flush methods.
        PrimaryLineBatch.End();
        PointBatch.End();
        ThickLineBatch.End();
    }

    static public void DrawDebugOverlay()
    {
        // While paused nothing is drawn, including the text images.
        if (SceneState.GetPaused()) return;

        // Identity transforms mean every queued coordinate is treated as already in world space.
        // Lines use width 3 and points size 13.
        PrimaryLineBatch.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SKColors.Red), 3f);
        PointBatch.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SKColors.Red), 13f);
        ThickLineBatch.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SKColors.Pink));

        foreach (var t in texturedictionary)
        {
            Vector33 op = t.Key;
            ImageHolder tk = t.Value;
            RenderSpecialTexture(op, tk);
        }
    }

    static private void RenderSpecialTexture(Vector33 p, ImageHolder texture)
    {

        Vector33 offs;
        float scale;

        // The label height scales with camera distance in the two camera modes (distance 140 in XY
        // gives scale 2), and with zoom times 25 otherwise.
        if (SceneState.viewMode == LayoutMode.XY)
        {
            offs = Vector33.LookTarget - SceneState.CameraPosition;
            scale = offs.Length() / 70.0f;
        }
        else if (SceneState.viewMode == LayoutMode.MticsColor)
        {
            offs = Vector33.LookTarget - SceneState.CameraPosition;
            scale = offs.Length() / 130.0f;
        }
        else
        {
            scale = SceneState.Zoom * 25;
        }

        // The width keeps the image's aspect ratio. A 100x20 image at scale 2 becomes a 10 by 2
        // quad.
        float size = scale * texture.GetWidth() / texture.GetHeight();

        float angle = 0;
        float horangle = MathUtil.AngleBetween(-Point2F.UnitY, SceneState.CameraPosition.ToXY());

        // The sign is flipped for cameras on the negative X side, so the turn about Z follows
        // which side of the Y axis the camera is on.
        if (SceneState.CameraPosition.X < 0) horangle = -horangle;

        // In order, the quad is scaled, stood upright by 90 degrees about X, rotated by angle
        // (zero, so no effect), turned about Z by horangle, and moved to p.
        Matrix42 RenderMatrix = Matrix42.CreateScale(size, scale, 1) * Matrix42.CreateRotationX(90.0f * MathUtil.DegToRad) * Matrix42.CreateRotationX(angle * MathUtil.DegToRad) * Matrix42.CreateRotationZ(horangle) * Matrix42.CreateTranslation(p.X, p.Y, p.Z);

        // The texture must be bound while the shared quad renderer draws and unbound afterwards.
        texture.Bind(true);
        AppStartup.GetMainWindow().Viewport.QuadRenderer.Draw(RenderMatrix);

        texture.Unbind();
    }

    static public void Log(string sender)
    {
        Log(sender, "");
    }

    static public void Log(string sender, string l)
    {
        // Senders containing any of these substrings are dropped without being recorded.
        if (sender.Contains("Get3DPoint")) return;
        if (sender.Contains("DynamicBar")) return;
        if (sender.Contains("PropGrid")) return;

        if (string.IsNullOrEmpty(sender)) return;

        if (CP_HISTORY.Count > 2000) CP_HISTORY.Clear();
        CP_HISTORY.Add("(" + DateTime.Now.ToLongTimeString() + "): " + l + "  ==>>  " + sender);
    }

    static public void LogScene(string sender)
    {
        // Logs only when the theme manager reports an error. The error name becomes the sender and
        // the argument becomes the message.
        ErrorCode es = AppStartup.GetThemeManager().GetLastError();
        if (es == ErrorCode.NoError) return;
        Log(es.ToString(), sender);

    }

    public static void LogTypeName(object o)
    {
        Type t = o.GetType();
        LogMessage("✨ CreateTK: " + t.Name);
    }

    public static void LogTypeNameDetail(object o)
    {
        Type t = o.GetType();
        LogMessage("❌ DestroyTK: " + t.Name);
    }

    static public void LogMessage(string sender)
    {
        _ = Debugger.IsAttached;
    }

    static public void LogTimedMessage(string address, Stopwatch w)
    {
        _ = Debugger.IsAttached;
    }

    static public void LogThreadInfo(string address)
    {
        if (Debugger.IsAttached)
        {
            var x = Thread.CurrentThread.Name;
            var m = Thread.CurrentThread.ManagedThreadId.ToString();
        }

    }

    public static void WriteCrashReport(Exception ex)
    {

        // The path is the data folder, a separator, a fixed prefix, the current tick count and
        // ".txt", so each call time gets its own file name.
        string txtname = AppStartup.GetDataFolder() + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032514374) + DateTimeOffset.Now.DateTime.Ticks + ".txt";
        try
        {

            // Any failure while writing is caught and ignored, so reporting a crash never throws
            // from here.
            System.IO.File.WriteAllText(txtname, ex.ToString());
        }
        catch (Exception)
        {

            return;
        }
    }

    static public void SetFlagState(string s, bool nozero)
    {
    }

    static public void NotifyEvent(string s)
    {
    }
}
