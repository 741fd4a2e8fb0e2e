/// <summary>
/// Holds several independent pieces: a screen item that forwards slice results, messages and exit
/// to caller-supplied handlers, two icon painters, a grid coordinate struct, a property editor that
/// parses nested lists of Vector2 from text, a binary image skeletonizer with a line tracer, and an
/// option record. Only BinaryThinning has a multi-step flow. Thin erodes a one-byte-per-pixel
/// image, stored row by row at width*y + x, until its lines are one pixel wide. TraceComponents
/// splits such lines into polylines of pixel indexes, using FindSeeds, HasMultipleTransitions,
/// GetNeighbours and GetSetNeighbours. Both image methods change the passed array in place, so a
/// caller that needs the original must copy it first.
/// </summary>
internal sealed class ActionMenuItem : ScreenBase
{
    private System.Action<SliceInfo> activatedHandler;
    /// <summary>
    /// The base receives one string built from tag, a table string and a localized format filled
    /// with 1, then owner and the fixed flags false and true.
    /// </summary>
    public ActionMenuItem(string tag, System.Action<SliceInfo> resultHandler, System.Action stopHandler, bool owner) : base(string.Concat(tag, EncodedStringTable.LookupString(-2032509674), string.Format(LocalizedStrings.LocalizedText2942(), 1)), owner, false, true)
    {
        // Either handler may be null; each later use checks with ?. before calling.
        SetActivated(resultHandler);
        SetExitAction(stopHandler);
    }
    public System.Action<SliceInfo> GetActivated()
    {
        return activatedHandler;
    }
    /// <summary>
    /// Only one handler is kept, so setting a new one replaces the old one for the next
    /// ProcessSliceInfo.
    /// </summary>
    public void SetActivated(System.Action<SliceInfo> handler)
    {
        activatedHandler = handler;
    }
    /// <summary>
    /// The handler runs before the main window's SceneView.ClearTransientLayers(), so that call sees what the handler
    /// changed. The call is skipped when the window or SceneView is null.
    /// </summary>
    public override void ProcessSliceInfo(SliceInfo result)
    {
        GetActivated()?.Invoke(result);
        AppStartup.GetMainWindow()?.SceneView?.ClearTransientLayers();
    }
    /// <summary>
    /// Messages are only forwarded; with no message action set, the message is dropped without any
    /// effect.
    /// </summary>
    public override void HandleMessage(ItemSlot exp)
    {
        if (GetMessageAction() != null)
        {
            System.Action<ItemSlot> handler = GetMessageAction();
            handler.Invoke(exp);
            return;
        }
    }
    public override void Enter()
    {
        base.Enter();
    }
    public override void Exit(bool canceled)
    {
        // The base exit runs before the exit action, so the action sees the state the base leaves
        // behind, whether canceled or not.
        base.Exit(canceled);
        GetExitAction()?.Invoke();
    }
}
/// <summary>
/// Icon of a rectangle outline with a dot on each of its four corners.
/// </summary>
internal sealed class BorderCornerPainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        float lineWidth = 2f;
        float pointSize = 0.25f;
        // The lines run through (0.1,0.2), (0.9,0.2), (0.9,0.8), (0.1,0.8) and back to the start,
        // so each corner is shared by two lines and is then drawn over by a dot.
        DrawLine(0.1f, 0.2f, 0.9f, 0.2f, ColorPalette.GetStrokePaint(), lineWidth);
        DrawLine(0.9f, 0.2f, 0.9f, 0.8f, ColorPalette.GetStrokePaint(), lineWidth);
        DrawLine(0.9f, 0.8f, 0.1f, 0.8f, ColorPalette.GetStrokePaint(), lineWidth);
        DrawLine(0.1f, 0.8f, 0.1f, 0.2f, ColorPalette.GetStrokePaint(), lineWidth);
        DrawDot(new SkiaSharp.SKPoint(0.1f, 0.2f), pointSize, GetContrastColor(), false);
        DrawDot(new SkiaSharp.SKPoint(0.9f, 0.2f), pointSize, GetContrastColor(), false);
        DrawDot(new SkiaSharp.SKPoint(0.1f, 0.8f), pointSize, GetContrastColor(), false);
        DrawDot(new SkiaSharp.SKPoint(0.9f, 0.8f), pointSize, GetContrastColor(), false);
    }
}
/// <summary>
/// Plain mutable pair of integer coordinates; as a struct, assignment copies both fields.
/// </summary>
public struct GridPoint
{
    public int X;
    public int Y;
    public GridPoint(int x, int y)
    {
        X = x;
        Y = y;
    }
}
/// <summary>
/// Icon of three triangles that share the corner (0.1,0.9): two outlines and one filled triangle
/// between them, with a red line on the filled triangle's third edge.
/// </summary>
internal sealed class TriangleDemoPainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        SkiaSharp.SKPoint[] points1 = new SkiaSharp.SKPoint[] {new SkiaSharp.SKPoint(0.1f, 0.9f), new SkiaSharp.SKPoint(0.8f, 0.1f), new SkiaSharp.SKPoint(0.1f, 0.1f)};
        // The outline colour is the stroke colour passed through OffsetChannels with 30, while the
        // fill further down uses -60, so the filled triangle is set apart from the outlines.
        SkiaSharp.SKColor color1 = DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30);
        bool fill1 = false;
        string tag1 = EncodedStringTable.LookupString(-2032477923);
        float zIndex1 = 1f;
        DrawPolygon(points1, color1, fill1, tag1, zIndex1);
        SkiaSharp.SKPoint[] points2 = new SkiaSharp.SKPoint[] {new SkiaSharp.SKPoint(0.1f, 0.9f), new SkiaSharp.SKPoint(0.9f, 0.9f), new SkiaSharp.SKPoint(0.9f, 0.2f)};
        SkiaSharp.SKColor color2 = DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30);
        bool fill2 = false;
        string tag2 = EncodedStringTable.LookupString(-2032477923);
        float zIndex2 = 1f;
        DrawPolygon(points2, color2, fill2, tag2, zIndex2);
        // This triangle shares its edge to (0.8,0.1) with the first triangle and its edge to
        // (0.9,0.2) with the second, so it fills the wedge between them.
        SkiaSharp.SKPoint[] points3 = new SkiaSharp.SKPoint[] {new SkiaSharp.SKPoint(0.1f, 0.9f), new SkiaSharp.SKPoint(0.8f, 0.1f), new SkiaSharp.SKPoint(0.9f, 0.2f)};
        SkiaSharp.SKColor color3 = DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), -60);
        bool fill3 = true;
        string tag3 = EncodedStringTable.LookupString(-2032477923);
        float zIndex3 = 1f;
        DrawPolygon(points3, color3, fill3, tag3, zIndex3);
        // Drawn last, the red line lies on the one edge of the filled triangle that no outline
        // covers.
        DrawLine(0.8f, 0.1f, 0.9f, 0.2f, SkiaSharp.SKColors.Red, 2f);
    }
}
/// <summary>
/// Property editor that turns one string into a List&lt;List&lt;Vector2&gt;&gt;, with one inner
/// list per group.
/// </summary>
internal sealed class NestedListFieldHandler : PropertyEditorBase
{
    public NestedListFieldHandler(string name, string description) : base(name, description)
    {
    }

    /// <summary>
    /// Groups are split by ListSeparators and positions inside a group by PointSeparators, then each position is parsed by
    /// TryParseText. The property is only set when the whole string parses. On any failure the message is
    /// logged, false is returned and the old value stays.
    /// </summary>
    public override bool TrySetFromString(object obj, System.Reflection.PropertyInfo propInfo, string strVal)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> value = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>();
        // RemoveEmptyEntries drops empty pieces, so leading, trailing or repeated list separators
        // add no groups. A string that is empty or holds only separators yields no segments and is
        // rejected below.
        string[] segments = strVal.Split(PropertyEditorBase.ListSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        if (segments.Length == 0)
        {
            AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032525230), DisplayName, strVal, DescribeFormat()));
            return false;
        }
        foreach (string time in segments)
        {
            string[] positionStrs = time.Split(PropertyEditorBase.PointSeparators, System.StringSplitOptions.RemoveEmptyEntries);
            // A group made only of PointSeparators separators is rejected instead of becoming an empty list.
            if (positionStrs.Length == 0)
            {
                AppStartup.LogConsole(string.Format(EncodedStringTable.LookupString(-2032525097), DisplayName, strVal, DescribeFormat()));
                return false;
            }
            // Each group gets its own list, and that list is added to the result only after every
            // position in it has parsed.
            System.Collections.Generic.List<Vector2> time2 = new System.Collections.Generic.List<Vector2>();
            foreach (string str in positionStrs)
            {
                Vector2 position;
                bool success = Vector2.TryParseText(str, out position);
                if (success)
                {
                    time2.Add(position);
                }
                else
                {
                    // The failing token is spliced between two table strings before formatting, so
                    // the logged message names the exact piece that did not parse. The name, the
                    // full input and the format hint are passed as format arguments.
                    string text = string.Format(EncodedStringTable.LookupString(-2032476352) + str + EncodedStringTable.LookupString(-2032525202), DisplayName, strVal, DescribeFormat());
                    AppStartup.LogConsole(text);
                    return false;
                }
            }
            value.Add(time2);
        }
        // The new list replaces the property value as a whole; nothing is merged with the previous
        // contents.
        propInfo.SetValue(obj, value);
        return true;
    }
    /// <summary>
    /// Builds the format hint from the component, point and list separators, in that order; it is
    /// used in every error message and in GetDisplayText.
    /// </summary>
    private string DescribeFormat()
    {
        return string.Format(EncodedStringTable.LookupString(-2032476181), PropertyEditorBase.ComponentSeparator, PropertyEditorBase.PointSeparators, PropertyEditorBase.ListSeparators);
    }
    public override string GetDisplayText(object obj, System.Reflection.PropertyInfo propInfo)
    {
        // A null value gets a fixed text; otherwise the text is the display name plus the format
        // hint, never the stored points.
        if (propInfo.GetValue(obj) == null)
        {
            return EncodedStringTable.LookupString(-2032524322);
        }
        return DisplayName + EncodedStringTable.LookupString(-2032523668) + DescribeFormat();
    }
}
/// <summary>
/// Skeleton extraction on a byte image in which any non-zero byte is a set pixel and pixel (x, y)
/// sits at index width*y + x.
/// </summary>
internal sealed class BinaryThinning
{
    /// <summary>
    /// Thins the image in place and returns the same array. Each iteration runs two sub-passes, and
    /// each sub-pass first marks every removable pixel in twoPanels and only then clears them, so
    /// all decisions in a sub-pass see the same image. The outer one-pixel frame is never examined,
    /// so border pixels are never removed. The loop ends when a sub-pass removes nothing, or after
    /// 1000 iterations.
    /// </summary>
    public static byte[] Thin(byte[] panels, int width, int height)
    {
        int loop = 1;
        byte[] twoPanels = new byte[panels.Length];
        int iterationNum = 1000;
        // Slots 2 to 9 hold the eight neighbours going round from the row above: N, NE, E, SE, S,
        // SW, W, NW. Slots 0 and 1 are never written.
        int[] around = new int[10];
        for (int iteration = 0; loop > 0 && iteration < iterationNum; iteration++)
        {
            loop = 0;
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    int q = width * y + x;
                    if (panels[q] != 0)
                    {
                        around[2] = panels[q - width];
                        around[3] = panels[q - width + 1];
                        around[4] = panels[q + 1];
                        around[5] = panels[q + width + 1];
                        around[6] = panels[q + width];
                        around[7] = panels[q + width - 1];
                        around[8] = panels[q - 1];
                        around[9] = panels[q - width - 1];
                        // count is the number of set neighbours, and transitions counts
                        // zero-to-set steps around the ring, with slot 9 wrapping back to slot 2.
                        int count = 0;
                        int transitions = 0;
                        for (int k = 2; k < around.Length; k++)
                        {
                            if (around[k] > 0)
                            {
                                count++;
                            }
                            if (k < around.Length - 1)
                            {
                                if (around[k] == 0 && around[k + 1] > 0)
                                {
                                    transitions++;
                                }
                            }
                            else if (k == around.Length - 1 && around[k] == 0 && around[2] > 0)
                            {
                                transitions++;
                            }
                        }
                        // A pixel is removable when it has 2 to 6 set neighbours, exactly one
                        // zero-to-set step, at least one clear among N, E, S, and at least one
                        // clear among E, S, W. For example, the middle of a vertical line has only
                        // N and S set: count is 2 but there are two steps (SE to S and NW to N),
                        // so it stays. A line end with only S set has count 1 and also stays.
                        bool b1 = count >= 2 && count <= 6;
                        bool b2 = transitions == 1;
                        // A product of byte values is zero exactly when one factor is zero, and
                        // 255*255*255 still fits in an int.
                        bool b3 = around[2] * around[4] * around[6] == 0;
                        bool b4 = around[4] * around[6] * around[8] == 0;
                        if (b1 && b2 && b3 && b4)
                        {
                            twoPanels[q] = 255;
                            loop++;
                        }
                    }
                }
            }
            // If the first sub-pass marked nothing, the image is already stable, so the second
            // sub-pass is skipped.
            if (loop == 0)
            {
                break;
            }
            for (int h = 0; h < panels.Length; h++)
            {
                if (twoPanels[h] > 0)
                {
                    panels[h] = 0;
                }
            }
            // The mark buffer is shared by both sub-passes, so it is emptied before the next one
            // marks into it.
            System.Array.Clear(twoPanels);
            loop = 0;
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    int q = width * y + x;
                    if (panels[q] != 0)
                    {
                        around[2] = panels[q - width];
                        around[3] = panels[q - width + 1];
                        around[4] = panels[q + 1];
                        around[5] = panels[q + width + 1];
                        around[6] = panels[q + width];
                        around[7] = panels[q + width - 1];
                        around[8] = panels[q - 1];
                        around[9] = panels[q - width - 1];
                        int count = 0;
                        int transitions = 0;
                        for (int k = 2; k < around.Length; k++)
                        {
                            if (around[k] > 0)
                            {
                                count++;
                            }
                            if (k < around.Length - 1)
                            {
                                if (around[k] == 0 && around[k + 1] > 0)
                                {
                                    transitions++;
                                }
                            }
                            else if (k == around.Length - 1 && around[k] == 0 && around[2] > 0)
                            {
                                transitions++;
                            }
                        }
                        // These are the same tests as the first sub-pass, except that the two
                        // clear-neighbour conditions are mirrored: one of N, E, W and one of N, S,
                        // W must be clear.
                        bool b5 = count >= 2 && count <= 6;
                        bool b6 = transitions == 1;
                        bool b7 = around[2] * around[4] * around[8] == 0;
                        bool b8 = around[2] * around[6] * around[8] == 0;
                        if (b5 && b6 && b7 && b8)
                        {
                            twoPanels[q] = 255;
                            loop++;
                        }
                    }
                }
            }
            if (loop == 0)
            {
                break;
            }
            for (int h = 0; h < panels.Length; h++)
            {
                if (twoPanels[h] > 0)
                {
                    panels[h] = 0;
                }
            }
            System.Array.Clear(twoPanels);
        }
        return panels;
    }
    /// <summary>
    /// Splits set pixels into polylines of pixel indexes and repaints panels: traced pixels become
    /// 128, endpoints 255 and junctions 64, and all other pixels keep their values. visited marks
    /// seeds (1 for an endpoint, 2 for a junction), and tempDeep marks pixels already reached.
    /// GetNeighbours checks no bounds, so every traced pixel needs all eight neighbours inside the
    /// array.
    /// </summary>
    public static System.Collections.Generic.List<System.Collections.Generic.List<int>> TraceComponents(byte[] panels, int width, int height)
    {
        System.Collections.Generic.List<System.Collections.Generic.List<int>> valueSequence = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
        byte[] visited = new byte[panels.Length];
        bool[] tempDeep = new bool[panels.Length];
        System.Collections.Generic.List<int> path = new System.Collections.Generic.List<int>();
        int total;
        int lastIndex;
        FindSeeds(panels, width, height, path, visited, out total, out lastIndex);
        // With no endpoints or junctions, as in a closed ring, tracing starts from the last set
        // pixel of the scan. An image with no set interior pixels gives an empty result.
        if (path.Count == 0)
        {
            if (total > 0)
            {
                path.Add(lastIndex);
            }
        }
        int[] around = new int[8];
        // path works as a stack, so the seed found last is traced first.
        while (path.Count > 0)
        {
            int start = path[path.Count - 1];
            path.RemoveAt(path.Count - 1);
            System.Array.Clear(around);
            tempDeep[start] = true;
            foreach (int next in GetSetNeighbours(panels, width, start))
            {
                // A neighbour starts a new polyline if it has not been reached yet or is itself a
                // seed, so a seed next to start always yields at least a two-point line.
                if (!tempDeep[next] || visited[next] != 0)
                {
                    tempDeep[next] = true;
                    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>() {start, next};
                    int previous = start;
                    int current = next;
                    bool success = true;
                    while (success)
                    {
                        success = false;
                        // Before stepping on, every neighbour of current that is a seed, other
                        // than previous and start, is appended and the line ends there; if several
                        // seeds are adjacent, all of them are appended.
                        GetNeighbours(current, width, around);
                        bool loopFlag = false;
                        foreach (int num in around)
                        {
                            if (visited[num] > 0 && num != previous && num != start)
                            {
                                list.Add(num);
                                tempDeep[num] = true;
                                loopFlag = true;
                            }
                        }
                        if (loopFlag)
                        {
                            break;
                        }
                        // Otherwise the walk takes the first set neighbour in GetNeighbours order,
                        // edge neighbours before diagonals, that is not previous and is either
                        // unreached or a seed. When none qualifies, success stays false and the
                        // line ends.
                        foreach (int num2 in around)
                        {
                            if (num2 != previous && panels[num2] != 0)
                            {
                                if (!tempDeep[num2] || visited[num2] != 0)
                                {
                                    list.Add(num2);
                                    success = true;
                                    tempDeep[num2] = true;
                                    previous = current;
                                    current = num2;
                                    break;
                                }
                            }
                        }
                    }
                    // Only non-seed pixels are painted here. Because 128 is non-zero, repainted
                    // pixels still count as set for later walks.
                    if (list.Count > 1)
                    {
                        foreach (int idx in list)
                        {
                            if (visited[idx] == 0)
                            {
                                panels[idx] = 128;
                            }
                        }
                        valueSequence.Add(list);
                    }
                }
            }
        }
        // Seed types are written last: 255 for endpoints and 64 for junctions.
        for (int i = 0; i < panels.Length; i++)
        {
            if (visited[i] == 1)
            {
                panels[i] = 255;
            }
            if (visited[i] == 2)
            {
                panels[i] = 64;
            }
        }
        return valueSequence;
    }
    /// <summary>
    /// Scans interior pixels column by column, counting set pixels in total and leaving idx at the
    /// last one found. A pixel with exactly one set neighbour becomes an endpoint (visited 1).
    /// Otherwise, a pixel with at least three set edge neighbours, or with at least three separate
    /// runs of set neighbours, becomes a junction (visited 2). Both kinds are appended to oneSets
    /// in scan order.
    /// </summary>
    private static void FindSeeds(byte[] panels, int width, int height, System.Collections.Generic.List<int> oneSets, byte[] visited, out int total, out int idx)
    {
        int[] around = new int[8];
        total = 0;
        idx = 0;
        for (int x = 1; x < width - 1; x++)
        {
            for (int y = 1; y < height - 1; y++)
            {
                int va = width * y + x;
                if (panels[va] != 0)
                {
                    idx = va;
                    total = total + 1;
                    int q = 0;
                    int crossCount = 0;
                    // Slots 0 to 7 go round from the row above (N, NE, E, SE, S, SW, W, NW), the
                    // ring order HasMultipleTransitions needs to find runs.
                    around[0] = panels[va - width];
                    around[1] = panels[va - width + 1];
                    around[2] = panels[va + 1];
                    around[3] = panels[va + width + 1];
                    around[4] = panels[va + width];
                    around[5] = panels[va + width - 1];
                    around[6] = panels[va - 1];
                    around[7] = panels[va - width - 1];
                    for (int k = 0; k < around.Length; k++)
                    {
                        if (around[k] > 0)
                        {
                            q++;
                        }
                    }
                    if (around[0] > 0)
                    {
                        crossCount++;
                    }
                    if (around[2] > 0)
                    {
                        crossCount++;
                    }
                    if (around[4] > 0)
                    {
                        crossCount++;
                    }
                    if (around[6] > 0)
                    {
                        crossCount++;
                    }
                    bool branch = false;
                    // HasMultipleTransitions starts from a set neighbour, so it is only called
                    // when there is at least one.
                    if (q > 0)
                    {
                        branch = HasMultipleTransitions(around);
                    }
                    if (q == 1)
                    {
                        oneSets.Add(va);
                        visited[va] = 1;
                    }
                    else if (crossCount >= 3 || branch)
                    {
                        visited[va] = 2;
                        oneSets.Add(va);
                    }
                }
            }
        }
    }
    /// <param name="around">预分配的buffer，避免反复创建引起GC</param>
    private static void GetNeighbours(int pos, int width, int[] around)
    {
        // The order is N, E, W, S, then NE, NW, SE, SW; TraceComponents relies on it to prefer
        // edge neighbours when stepping. No bounds are checked, so pos must be an interior pixel.
        around[0] = pos - width;
        around[1] = pos + 1;
        around[2] = pos - 1;
        around[3] = pos + width;
        around[4] = pos - width + 1;
        around[5] = pos - width - 1;
        around[6] = pos + width + 1;
        around[7] = pos + width - 1;
    }
    /// <summary>
    /// Allocates its own buffer and returns the set neighbours of line, in GetNeighbours order.
    /// </summary>
    private static System.Collections.Generic.List<int> GetSetNeighbours(byte[] panels, int width, int line)
    {
        System.Collections.Generic.List<int> flag = new System.Collections.Generic.List<int>(8);
        int[] around = new int[8];
        BinaryThinning.GetNeighbours(line, width, around);
        foreach (int ptr in around)
        {
            if (panels[ptr] > 0)
            {
                flag.Add(ptr);
            }
        }
        return flag;
    }
    /// <summary>
    /// Counts how many separate runs of set entries the ring arounds holds and returns true for
    /// three or more. It starts at the first set entry and walks Length+1 steps, wrapping with
    /// modulo, so the run that contains the start is closed off at the end. With N, SE and W set
    /// (slots 0, 3, 6), gaps end at 3, 6 and back at 0, giving 3, so the result is true. With only
    /// N and S set the count is 2, so it is false.
    /// </summary>
    public static bool HasMultipleTransitions(int[] arounds)
    {
        int i;
        int n = -1;
        for (i = 0; i <= arounds.Length; i++)
        {
            if (arounds[i] > 0)
            {
                n = i;
                break;
            }
        }
        int num;
        int num2 = 0;
        int previous = -1;
        num = 0;
        int y;
        for (y = 0; y <= arounds.Length; y++)
        {
            int lno = n % arounds.Length;
            n = n + 1;
            if (arounds[lno] == 0)
            {
                num = num + 1;
            }
            else
            {
                if (previous > -1 && num > 0)
                {
                    num2 = num2 + 1;
                }
                num = 0;
                previous = lno;
            }
        }
        return num2 >= 3;
    }
}
/// <summary>
/// Plain record of one option's type text, current and default flags, tooltip, display name,
/// visibility and enabled state; every property reads and writes its own field with no checks.
/// </summary>
internal sealed class OptionDescriptor2
{
    private string typeText;
    private bool currentState;
    private bool defaultState;
    private string tooltipText;
    private string displayName;
    private bool isVisible;
    private bool isEnabled;
    public string Type
    {
        get
        {
            return typeText;
        }
        set
        {
            this.typeText = value;
        }
    }
    public bool currentvalue
    {
        get
        {
            return currentState;
        }
        set
        {
            this.currentState = value;
        }
    }
    public bool defaultvalue
    {
        get
        {
            return defaultState;
        }
        set
        {
            this.defaultState = value;
        }
    }
    public string tooltip
    {
        get
        {
            return tooltipText;
        }
        set
        {
            this.tooltipText = value;
        }
    }
    public string showname
    {
        get
        {
            return displayName;
        }
        set
        {
            this.displayName = value;
        }
    }
    public bool visible
    {
        get
        {
            return isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }
    public bool enable
    {
        get
        {
            return isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }
}
