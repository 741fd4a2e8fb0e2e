/*
 * Mutable mesh triangle made of three corners and a stored unit normal, with color and highlight
 * state, a style id reserved at construction, and a Guid plus index that form its key. It also
 * carries six integer slots defaulting to -1 and three boolean flags. The full constructor sets
 * the corners before RecomputeCenter, so the normal matches them. Translate, Scale, Rotate and
 * Transform change the corners in place, and only Rotate recomputes the normal afterwards.
 * NearestVertex, IsNear and FindFarVertex compare plain distances to the corners.
 */
using System;
using SkiaSharp;

public sealed partial class Triangle
{
    private Vector3 vertexA;
    private Vector3 vertexB;
    private Vector3 vertexC;
    /// <summary>
    /// Holds the unit normal written by RecomputeCenter, even though its accessors are GetCenter
    /// and SetCenter; the geometric center comes from ComputeCentroid.
    /// </summary>
    private Vector3 normal;
    private SKColor color;
    private uint styleId;
    private Guid uniqueId;
    private bool highlighted;
    public bool isEnabled = true;
    public bool isMarked;
    public int firstIndex = -1;
    public int secondIndex = -1;
    public int thirdIndex = -1;
    public int fourthIndex = -1;
    public int fifthIndex = -1;
    public int sixthIndex = -1;
    public bool flagA;
    public bool flagB;
    public bool flagC;
    /// <summary>
    /// Set fresh for every constructed instance and replaced again in CloneTriangle.
    /// </summary>
    public Guid instanceId = Guid.NewGuid();
    private string label;
    private int index;

    public Triangle()
    {
        SetColor(SKColors.Gray);
    }

    public Triangle(Vector3 a, Vector3 b, Vector3 c, SKColor color, Guid id, int position)
    {
        SetVertexA2(a);
        SetVertexB2(b);
        SetVertexC2(c);
        SetColor(color);
        SetStyleId(AppSettings.ReserveNextId(1));
        SetUniqueId(id);
        ComputeCentroid();
        RecomputeCenter();
        SetIndex(position);
        SetHighlighted(false);
    }

    /// <summary>
    /// Corner-only triangle (the index-triple struct of Triangle.cs joined here): gray, no id,
    /// position 0.
    /// </summary>
    public Triangle(Vector3 first, Vector3 second, Vector3 third)
        : this(first, second, third, SKColors.Gray, Guid.Empty, 0)
    {
    }

    // Corner names of the struct copy (Triangle.cs).
    public Vector3 First { get => vertexA; set => vertexA = value; }

    public Vector3 Second { get => vertexB; set => vertexB = value; }

    public Vector3 Third { get => vertexC; set => vertexC = value; }

    public Vector3 GetVertexA2()
    {
        return vertexA;
    }

    public void SetVertexA2(Vector3 a)
    {
        vertexA = a;
    }

    public Vector3 GetVertexB2()
    {
        return vertexB;
    }

    public void SetVertexB2(Vector3 a)
    {
        vertexB = a;
    }

    public Vector3 GetVertexC()
    {
        return vertexC;
    }

    public void SetVertexC2(Vector3 a)
    {
        vertexC = a;
    }

    public Vector3 GetCenter()
    {
        return normal;
    }

    public void SetCenter(Vector3 a)
    {
        normal = a;
    }

    public SKColor GetColor()
    {
        return color;
    }

    public void SetColor(SKColor a)
    {
        color = a;
    }

    public uint GetStyleId()
    {
        return styleId;
    }

    public void SetStyleId(uint a)
    {
        styleId = a;
    }

    public Guid GetUniqueId()
    {
        return uniqueId;
    }

    public void SetUniqueId(Guid a)
    {
        uniqueId = a;
    }

    public bool IsHighlighted()
    {
        return highlighted;
    }

    public void SetHighlighted(bool a)
    {
        highlighted = a;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string a)
    {
        label = a;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int a)
    {
        index = a;
    }

    public string BuildKey()
    {
        // Joins the unique id, a resource separator and the index, so triangles sharing a Guid are
        // told apart by their index.
        return GetUniqueId().ToString()+ ResourceStrings.GetString(1582508459) + GetIndex();
    }

    public override string ToString()
    {
        return string.Format(ResourceStrings.GetString(1582528629), GetIndex(), firstIndex, secondIndex, thirdIndex, fourthIndex, fifthIndex, sixthIndex);
    }

    public void LinkVertices()
    {
        DebugDrawing.AddLine(GetVertexA2(), GetVertexB2());
        DebugDrawing.AddLine(GetVertexB2(), GetVertexC());
        DebugDrawing.AddLine(GetVertexC(), GetVertexA2());

        // The normal segment starts at the centroid and is one unit long once RecomputeCenter has
        // run.
        var f1 = ComputeCentroid();
        DebugDrawing.AddLine(f1, f1 + GetCenter());
    }

    public Triangle CloneTriangle()
    {
        // Shallow copy: corners, normal, color, style id, label, index, integer slots and flags
        // are kept; only the two Guids are new.
        var newcor = (Triangle)this.MemberwiseClone();

        newcor.SetUniqueId(Guid.NewGuid());
        newcor.instanceId = Guid.NewGuid();
        return newcor;
    }

    public void Highlight()
    {
        SetHighlighted(true);
        SetColor(AppSettings.GetSettings().SelectionColor);
    }

    public void ClearHighlight()
    {
        SetHighlighted(false);
        // Always resets to gray, not to any color set before Highlight.
        SetColor(SKColors.Gray);
    }

    public Vector3[] GetVertices()
    {
        return new[]
        {
            GetVertexA2(), GetVertexB2(), GetVertexC()
        };
    }

    public void RecomputeCenter()
    {
        // The normal follows the corner order A, B, C: A=(0,0,0), B=(1,0,0), C=(0,1,0) gives
        // (0,0,1), and swapping two corners flips it.
        var fro = Vector3.Cross(GetVertexB2() - GetVertexA2(), GetVertexC() - GetVertexA2());
        var v3 = fro.Normalized();
        SetCenter(v3);
    }

    public Vector3 ComputeCentroid()
    {
        return (GetVertexA2() + GetVertexB2() + GetVertexC()) / 3;
    }

    public void Translate(Vector3 a)
    {
        SetVertexA2(GetVertexA2() + a);
        SetVertexB2(GetVertexB2() + a);
        SetVertexC2(GetVertexC() + a);
    }

    public void Scale(float a, float d, float o)
    {
        SetVertexA2(new Vector3(GetVertexA2().X * a, GetVertexA2().Y * d, GetVertexA2().Height * o));
        SetVertexB2(new Vector3(GetVertexB2().X * a, GetVertexB2().Y * d, GetVertexB2().Height * o));
        SetVertexC2(new Vector3(GetVertexC().X * a, GetVertexC().Y * d, GetVertexC().Height * o));

        // An odd number of negative factors mirrors the triangle and reverses its winding;
        // exchanging A and B restores it. For (-1, 1, 1) the product is -1, so the swap runs; for
        // (-1, -1, 1) it does not. The stored normal is left unchanged.
        if (a * d * o < 0)
        {
            var fp = GetVertexA2();
            SetVertexA2(GetVertexB2());
            SetVertexB2(fp);
        }
    }

    public void Rotate(float a)
    {
        var x0 = GetVertexA2().ToVector2();
        var x1 = GeometryExtensions.Rotate(x0, a);
        SetVertexA2(new Vector3(x1.X, x1.Y, GetVertexA2().Height));

        var z0 = GetVertexB2().ToVector2();
        var z1 = GeometryExtensions.Rotate(z0, a);
        SetVertexB2(new Vector3(z1.X, z1.Y, GetVertexB2().Height));

        var x20 = GetVertexC().ToVector2();
        var x21 = GeometryExtensions.Rotate(x20, a);
        SetVertexC2(new Vector3(x21.X, x21.Y, GetVertexC().Height));
        RecomputeCenter();
    }

    public void Swap()
    {
        // Reverses the winding without touching the stored normal, and swaps firstIndex with
        // thirdIndex and flagB with flagC alongside.
        var vec = GetVertexB2();
        SetVertexB2(GetVertexC());
        SetVertexC2(vec);

        var t2 = thirdIndex;
        thirdIndex = firstIndex;
        firstIndex = t2;

        var t2b = flagB;
        flagB = flagC;
        flagC = t2b;
    }

    public Vector3 NearestVertex(Vector3 a)
    {
        var fb = GetVertexA2() - a;
        var f = fb.Length();
        var fb1 = GetVertexB2() - a;
        var f1 = fb1.Length();
        var fb2 = GetVertexC() - a;
        var f2 = fb2.Length();

        // A wins only when strictly closer than both others, and ties fall to B or C. For example,
        // distances A=1, B=1, C=2 return B.
        if (f < f2)
        {
            if (f < f1)
            {
                return GetVertexA2();
            }
        }

        if (f1 < f2)
        {
            return GetVertexB2();
        }

        return GetVertexC();
    }

    public void Transform(Matrix4 a)
    {
        SetVertexA2(Vector3.Rotate(GetVertexA2(), a));
        SetVertexB2(Vector3.Rotate(GetVertexB2(), a));
        SetVertexC2(Vector3.Rotate(GetVertexC(), a));
    }

    public bool IsFlagged()
    {
        if (flagA)
        {
            return true;
        }

        if (flagB)
        {
            return true;
        }

        if (flagC)
        {
            return true;
        }

        return false;
    }

    public bool IsNear(Vector3 a, float d)
    {
        // A distance exactly equal to d does not count as near.
        if ((GetVertexA2() - a).Length() < d)
        {
            return true;
        }

        if ((GetVertexB2() - a).Length() < d)
        {
            return true;
        }

        if ((GetVertexC() - a).Length() < d)
        {
            return true;
        }

        return false;
    }

    public Vector3 FindFarVertex(Vector3 a, Vector3 d, float o)
    {
        if ((GetVertexA2() - a).Length() > o)
        {
            if ((GetVertexA2() - d).Length() > o)
            {
                return GetVertexA2();
            }
        }

        if ((GetVertexB2() - a).Length() > o)
        {
            if ((GetVertexB2() - d).Length() > o)
            {
                return GetVertexB2();
            }
        }

        // Reached when neither A nor B is farther than o from both points; C is returned without
        // being checked.
        return GetVertexC();
    }
}
