/*
 * Holds a line segment between two 3D points with its drawing colour and width; for a directed
 * line the constructors also precompute two arrowhead base corners set back from the end point.
 * Once built, the segment can be queried for the point nearest a given point, tested for whether a
 * point projects inside it, or shifted by an offset.
 */
using SkiaSharp;
using System;

public partial struct ArrowLine
{
    public Vector3 Start;
    public Vector3 End;
    public SKColor ColorD;
    public float WidthD;
    public bool DirectedD;
    public float Padding;
    public SKColor TextColor;
    /// <summary>
    /// Arrowhead base corners, plus the value Vector3.Orthogonal returns for them; these are filled
    /// only when Directed is true and are otherwise set to Vector3.Zero2.
    /// </summary>
    public Vector3 ArrowLeft;
    public Vector3 ArrowRight;
    public Vector3 ArrowOrientation;
    public ArrowLine(Vector3 _A, Vector3 _B, SKColor _Color, string Text = null, float Width = 1f, bool Directed = false, bool ShowOnPointA = false)
    {
        Start = _A;
        End = _B;
        ColorD = _Color;
        WidthD = Width;
        DirectedD = Directed;
        Padding = 0f;
        TextColor = SKColors.Black;
        if (Directed)
        {
            // dir11 points from the end back toward the start. Taking ModelFactor as 1 for
            // illustration, A=(0,0,0) and B=(10,0,0) give dir11=(-1,0,0), so both corners sit at
            // x=9, offset by plus and minus 0.4 along dir12.
            Vector3 delta = (_A - _B).Normalize();
            Vector3 dir11 = delta;
            delta = Vector3.Orthogonal(Vector3.UnitZ, dir11);
            Vector3 dir12 = delta.Normalize();
            ArrowLeft = _B + AppSettings.ModelFactor * dir11 + 0.4f * AppSettings.ModelFactor * dir12;
            ArrowRight = _B + AppSettings.ModelFactor * dir11 + -0.4f * AppSettings.ModelFactor * dir12;
            ArrowOrientation = 1f * Vector3.Orthogonal(ArrowRight - ArrowLeft, _B - ArrowLeft);
        }
        else
        {
            ArrowLeft = Vector3.Zero2;
            ArrowRight = Vector3.Zero2;
            ArrowOrientation = Vector3.Zero2;
            DirectedD = false;
        }
    }
    /// <summary>
    /// Lifts both points with the Vector3(Vector2) constructor and then builds the arrowhead in the
    /// same way as the Vector3 overload.
    /// </summary>
    public ArrowLine(Vector2 _A, Vector2 _B, SKColor _Color, string Text = null, float Width = 1f, bool Directed = false, bool ShowOnPointA = false)
    {
        Start = new Vector3(_A);
        End = new Vector3(_B);
        ColorD = _Color;
        WidthD = Width;
        DirectedD = Directed;
        Padding = 0f;
        TextColor = SKColors.Black;
        if (Directed)
        {
            Vector3 delta = Start - End;
            Vector3 dir11 = delta.Normalize();
            delta = Vector3.Orthogonal(Vector3.UnitZ, dir11);
            Vector3 dir12 = delta.Normalize();
            ArrowLeft = End + AppSettings.ModelFactor * dir11 + 0.4f * AppSettings.ModelFactor * dir12;
            ArrowRight = End + AppSettings.ModelFactor * dir11 + -0.4f * AppSettings.ModelFactor * dir12;
            ArrowOrientation = 1f * Vector3.Orthogonal(ArrowRight - ArrowLeft, End - ArrowLeft);
        }
        else
        {
            ArrowLeft = Vector3.Zero2;
            ArrowRight = Vector3.Zero2;
            ArrowOrientation = Vector3.Zero2;
            DirectedD = false;
        }
    }
    /// <summary>
    /// T is the projection parameter of _V on the line, clamped to 0..1 so the result stays on the
    /// segment. For Start=(0,0,0), End=(10,0,0) and _V=(15,3,0), T=1.5 clamps to 1 and End is
    /// returned.
    /// </summary>
    public Vector3 ClosestPoint(Vector3 _V)
    {
        Vector3 Dir = End - Start;
        float T = Vector3.DotProductD(_V - Start, Dir) / Vector3.DotProductD(Dir, Dir);
        T = Math.Max(T, 0f);
        T = Math.Min(T, 1f);
        return Start + Dir * T;
    }
    /// <summary>
    /// Uses the same T as ClosestPoint without clamping; T of exactly 0 or 1 counts as inside.
    /// </summary>
    public bool ProjectsOntoSegment(Vector3 _V)
    {
        Vector3 Dir = End - Start;
        float T = Vector3.DotProductD(_V - Start, Dir) / Vector3.DotProductD(Dir, Dir);
        return T >= 0f && T <= 1f;
    }
    public void Move(Vector3 _V)
    {
        Start += _V;
        End += _V;
    }
}
