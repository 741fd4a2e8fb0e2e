/*
 * Groups a screen page, icon sketches, event arguments and geometry helpers. ObjectMarkPage
 * subscribes to CodepointFilter messages on Enter and locks the model operations matching each
 * allowed code, with an undo snapshot that Exit can revert. CurveMath2 fits a circle through three
 * points and builds point lists along circles and arcs by repeated rotation. ComponentGroup
 * compares and merges Chunk lists by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

sealed class ObjectMarkPage : ScreenBase
{
    public ObjectMarkPage(String name, Action _exitrefreshview, Boolean _sw) : base(name, _sw, false, true)
    {
        SetExitAction(_exitrefreshview);
        SetIsRunning(false);
        SetIsBusy(true);
        SetIsHidden(true);
    }

    public override void ViewUpdate(SliceInfo _args)
    {
    }

    public override void HandleMessage(ItemSlot _arg)
    {
    }

    /// <summary>
    /// For each allowed code, takes the first scene object group with that code attached and, if it
    /// has a model simulation, locks the first operation carrying the same flag. Codes with no
    /// group or no operation are skipped. Listeners are refreshed once, and only if at least one
    /// operation was locked.
    /// </summary>
    private void MarkSelectedItems(CodepointFilter _g)
    {
        int retvalue = 0;
        foreach (uint v in _g.GetAllowedCodes())
        {
            ObjectGroup fstl = SceneState.stlObjects.FirstOrDefault(n => n.HasAttachedTarget(v));
            if (fstl == null) { continue; };
            if (fstl.modelsimulation != null)
            {
                ModelItem fserrcell = fstl.modelsimulation.GetOperations().Where(f => f.ContainsFlag(v)).FirstOrDefault();
                if (fserrcell != null)
                {
                    fserrcell.SetLocked(true);
                    ++retvalue;
                }
            }
        }
        if (retvalue > 0)
        {
            MessageBus.GetInstance().Publish<RefreshEvent>(new RefreshEvent());
        }
    }

    public override void Enter()
    {
        base.Enter();
        // From here on, every published CodepointFilter reaches MarkSelectedItems, and the page id
        // ties the subscription to this page.
        MessageBus.GetInstance().Subscribe<CodepointFilter>(MarkSelectedItems, GetId());
        // The snapshot pushed here is the one Exit reverts, so locks set while the page is open
        // can be undone.
        SceneState.PushUndoHistory();
    }

    public override void Exit(bool _refreshview)
    {
        // A true argument discards changes made since Enter by reverting the undo history before
        // the base exit runs.
        if (_refreshview) { SceneState.undoHistory.Revert(); }
        base.Exit(_refreshview);
        GetExitAction()?.Invoke();
    }
}

sealed class ProfileSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new[] { new SKPoint(0, 0), new SKPoint(0, 1), new SKPoint(1, 1), new SKPoint(1, 0.2f), new SKPoint(0.8f, 0), new SKPoint(0.8f, 0.35f), new SKPoint(0.2f, 0.35f), new SKPoint(0.2f, 0) }, GetPrimaryColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawRectangle(0.55f, 0, 0.15f, 0.25f, GetPrimaryColor(), false, 1f);
        DrawRectangle(0.2f, 0.5f, 0.6f, 0.35f, GetInverseContrastColor(), false, 1f);
    }
}

public sealed class ValueChangedArgs : System.EventArgs
{
    private Int32 _paintbarwidth;

    private Int32 _paintsize;

    private int l;

    private MouseButtonKind _zool;

    /// <summary>
    /// The getters return the constructor arguments by position: GetLevel the first, GetIndex the
    /// second, GetCount the third and GetSource the mouse button.
    /// </summary>
    public ValueChangedArgs(int _pbw, int _drawW, int _l, MouseButtonKind _z)
    {
        _paintbarwidth = _pbw; _paintsize = _drawW; l = _l; _zool = _z;
    }

    public int GetLevel()
    {
        return _paintbarwidth;
    }

    public int GetIndex()
    {
        return _paintsize;
    }

    public int GetCount()
    {
        return l;
    }

    public MouseButtonKind GetSource()
    {
        return _zool;
    }
}

sealed class ItemArgs : ObjectBase
{
    public HelperTip item;

    public ItemArgs(HelperTip fsp)
    {
        item = fsp;
    }
}

sealed class CurveMath2
{
    /// <summary>
    /// Works in a 2D frame with a at the origin, d on the x axis at distance L and o at (px, py).
    /// The center sits on x = L/2, and Y0 makes it equidistant from a and o. Example: a=(0,0,0),
    /// d=(2,0,0), o=(1,1,0) gives U=(0,0,-1), V=(0,-1,0), p1b=(1,-1), B=0, C=1, Y0=0, center
    /// (1,0,0) and radius 1. With collinear points p1b.Y is zero, and Y0 divides by it.
    /// </summary>
    public static PlaneInfo CircleThrough(Vector33 a, Vector33 d, Vector33 o)
    {
        Vector33 dir, U, V;

        dir = d - a;
        dir = dir.Normalized();
        U = Vector33.Cross(o - a, dir);
        Vector22 orgb, p1b;

        U = U.Normalized();
        V = Vector33.Cross(U, dir);
        V = V.Normalized();
        orgb = new Vector22(Vector33.Dot(dir, d - a), 0f);
        p1b = new Vector22(Vector33.Dot(dir, o - a), Vector33.Dot(V, o - a));

        float B = p1b.X - 0.5f * orgb.X;
        float C = orgb.X * 0.5f;
        float Y0 = (B * B + p1b.Y * p1b.Y - C * C) / (2f * p1b.Y);

        Vector33 c1 = a + 0.5f * orgb.X * dir + Y0 * V;
        var bc = c1 - a;
        float R = bc.Length();
        return new PlaneInfo(c1, U, R);
    }

    public List<Vector33> SampleArc(PlaneInfo se4, int n)
    {
        return SampleArc(se4.Normal, se4.Origin, se4.Offset, n);
    }

    public static List<Vector33> SampleArc(Vector33 start, Vector33 l, float a, int n)
    {
        Vector33 c;
        int i;
        List<Vector33> re = new List<Vector33>();

        // o1b is built from start's components only to be crossed with start, which gives a
        // direction perpendicular to start for the first point's offset.
        Vector33 o1b = new Vector33(4 + start[0], 4 + start[0] + start[1], 4 + start[0] + start[1] + start[2]);
        // Rm is built from start, l and one n-th of a full turn. Each point is the previous one
        // transformed by Rm, so n points are returned, and n of zero or less returns an empty
        // list.
        Matrix42 Rm = Matrix42.Rotation(start, (float)(2.0 * Math.PI / n), l);
        Vector33 im = l;
        float A = a;
        Vector33 f = Vector33.Cross(o1b, start);
        c = im + A * f.Normalized();
        for (i = 0; i < n; ++i)
        {
            re.Add(c);
            c = Vector33.Transform(c, Rm);
        }

        return re;
    }

    /// <summary>
    /// Starts at m1 and steps it with Rsmall until the accumulated angle reaches the m1-m-m2 angle
    /// plus the m2-m-end angle, then appends end. Because h scales both the total and the step, it
    /// cancels for positive h. Example: n1=36 gives 10-degree steps, and a 90-degree total runs the
    /// loop 9 times for 11 points.
    /// </summary>
    public static List<Vector33> BuildArcPoints(Vector33 start, Vector33 m, Vector33 m1, Vector33 m2, Vector33 end, float h, int n1)
    {
        List<Vector33> re = new List<Vector33>();

        Matrix42 Rsmall = Matrix42.Rotation(start, (float)(2.0 * Math.PI / n1), m);
        Matrix42 R1 = Matrix42.Rotation(start, 0.0006283185f, m);
        Vector33 cs = m1;
        // If a tiny trial rotation moves m1 farther from m2, the stepping rotation is reversed so
        // the walk heads toward m2.
        Vector33 cc = Vector33.Transform(cs, R1) - m2;
        float A1 = cc.LengthSquared();
        cc = cs - m2;
        if (A1 > cc.LengthSquared())
        {
            Rsmall = Matrix42.Rotation(start, -(float)(2.0 * Math.PI / n1), m);
        }
        float a1 = h * MathUtil.AngleBetween(m1 - m, m2 - m) * MathUtil.RadToDeg;
        float a2 = h * MathUtil.AngleBetween(m2 - m, end - m) * MathUtil.RadToDeg;
        float a = a1 + a2;

        float deg = 6.2831855f * h / n1 * MathUtil.RadToDeg;
        re.Add(m1);
        float _temp = 0;

        while (_temp < a)
        {
            cs = Vector33.Transform(cs, Rsmall);

            re.Add(cs);

            _temp += deg;
        }
        re.Add(end);

        return re;
    }

    /// <summary>
    /// Half the length of the cross product of the two edges: (0,0,0), (1,0,0), (0,1,0) gives 0.5.
    /// </summary>
    public static float TriangleArea(ref Vector33 A, ref Vector33 B, ref Vector33 C)
    {
        Vector33 b1 = B - A;
        Vector33 c1 = C - A;
        Vector33 n;
        Vector33.Cross(ref b1, ref c1, out n);
        return 0.5f * n.Length();
    }
}

sealed class CornerSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0, 1, 1, 0, SKColors.LightGray, 2f);
        DrawLine(0, 0, 1, 1, SKColors.LightGray, 2f);
        SKPoint[] point = { new SKPoint(0.75f, 0), new SKPoint(1, 0.25f), new SKPoint(1, 0) };
        DrawPolygon(point, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        SKPoint[] point2 = { new SKPoint(0, 0.75f), new SKPoint(0, 1), new SKPoint(0.25f, 1) };
        DrawPolygon(point2, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        SKPoint[] point3 = { new SKPoint(0, 0), new SKPoint(0, 0.25f), new SKPoint(0.25f, 0) };
        DrawPolygon(point3, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        SKPoint[] point4 = { new SKPoint(1, 0.75f), new SKPoint(0.75f, 1), new SKPoint(1, 1) };
        DrawPolygon(point4, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}

public sealed class ComponentGroup
{
    public ComponentGroup()
    {
    }

    /// <summary>
    /// Casting to object forces reference comparison, so distinct but equal Chunks are not counted
    /// as overlap. An empty list on either side returns false.
    /// </summary>
    public bool OverlapsWith(ComponentGroup sg)
    {
        foreach (Chunk a in items)
        {
            foreach (Chunk b in sg.items)
            {
                if ((object)a == (object)b)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Adds lc's chunks through ListUtil.AddDistinct, while lc's own list is only read.
    /// </summary>
    public void MergeFrom(ComponentGroup lc)
    {
        foreach (Chunk li in lc.items)
        {
            ListUtil.AddDistinct<Chunk>(items, li);
        }
    }

    public bool HasMultiple()
    {
        return items.Count > 1;
    }

    public List<Chunk> items = new List<Chunk>();
}

sealed class PatternSketch : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(12, ColorPalette.GetStrokePaint());
    }
}
