/*
 * Collects small geometry and tool helpers: a line segment tested against bounding volumes and
 * mesh triangles through a ray cached from its endpoints, and a rectangle whose sides can each be
 * left unbounded. It also holds a move tool that feeds a transform and points to two writers, and
 * operating-system checks. The classes share no state.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class Segment3 : Visitor
{
    public Vector33 Start;
    public Vector33 End;
    private InverseRay frame;
    private float length;

    /// <summary>
    /// Length is |end - start| and the frame is a ray from start along that same vector. Both are
    /// computed only here, so assigning Start or End later leaves them unchanged unless SetFrame
    /// and SetLength are called too.
    /// </summary>
    public Segment3(Vector33 start, Vector33 end)
    {
        Start = start;
        End = end;
        Vector33 delta = end - start;
        SetLength(delta.Length());
        SetFrame(new InverseRay(start, end - start));
    }

    public InverseRay GetFrame()
    {
        return frame;
    }

    public void SetFrame(InverseRay value)
    {
        frame = value;
    }

    public float GetLength()
    {
        return length;
    }

    public void SetLength(float value)
    {
        length = value;
    }

    public Segment3 CloneSegment()
    {
        return (Segment3)CloneShallow();
    }

    protected override Visitor CloneShallow()
    {
        Segment3 copy = (Segment3)base.CloneShallow();
        copy.Start = Start;
        copy.End = End;
        copy.SetFrame(GetFrame());
        copy.SetLength(GetLength());
        return copy;
    }

    public override bool HitTest(Vector33 point)
    {
        return false;
    }

    /// <summary>
    /// Either endpoint inside the volume counts as a hit. Otherwise the ray must meet the volume
    /// strictly between 0 and the length, so for length 10 a distance of 4 is a hit while 0 or 10
    /// is not.
    /// </summary>
    public override bool HitTest(BoundingVolume volume)
    {
        if (volume.HitTest(Start))
        {
            return true;
        }
        if (volume.HitTest(End))
        {
            return true;
        }
        float distance = volume.RayHitDistance(GetFrame());
        if (distance > 0f && distance < GetLength())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same open interval as the volume test: a triangle met at distance 3 on a segment 10
    /// long blocks it, while one met at exactly 0 or 10 leaves it clear.
    /// </summary>
    public override bool IsTriangleClear(MeshTriangle triangle)
    {
        float distance = triangle.HitTest(GetFrame());
        if (distance > 0f && distance < GetLength())
        {
            return false;
        }
        return true;
    }
}

internal sealed class SheetRegion
{
    public float X;
    public float Y;
    public float Width;
    public float Height;
    public Guid Id;
    public bool LeftOpen;
    public bool RightOpen;
    public bool BottomOpen;
    public bool TopOpen;

    public SheetRegion(float x, float y, float width, float height, bool leftOpen, bool rightOpen, bool bottomOpen, bool topOpen)
    {
        Height = height;
        Width = width;
        X = x;
        Y = y;
        Id = Guid.NewGuid();
        LeftOpen = leftOpen;
        RightOpen = rightOpen;
        BottomOpen = bottomOpen;
        TopOpen = topOpen;
    }

    /// <summary>
    /// A coordinate beyond a side is rejected only when that side is closed, and edges are
    /// inclusive. With X 0 and Width 10, x = 10 is inside, and x = 12 is outside unless RightOpen
    /// is set. Z is never checked.
    /// </summary>
    public bool ContainsPoint(ref Vector33 point)
    {
        if (point.X < X && !LeftOpen)
        {
            return false;
        }
        if (point.X > X + Width && !RightOpen)
        {
            return false;
        }
        if (point.Y < Y && !BottomOpen)
        {
            return false;
        }
        if (point.Y > Y + Height && !TopOpen)
        {
            return false;
        }
        return true;
    }
}

internal sealed class PartMoveTool : ToolBase
{
    public PointWriter OffsetBox = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public PointWriter RotationBox = new PointWriter(EncodedStringTable.LookupString(-2032415827));

    public PartMoveTool() : base(EncodedStringTable.LookupString(-2032415813))
    {
        string defaultParameter = EncodedStringTable.LookupString(-2032415869);
        AddParameter(EncodedStringTable.LookupString(-2032416329), new string[] { EncodedStringTable.LookupString(-2032457959) });
        SetDefaultParameter(defaultParameter);
    }

    public void ApplyMove(Matrix42 matrix, Vector4 offset, bool includeBuildTable)
    {
        AppStartup.GetThemeManager().SetLineWidth(1f);
        SubmitMatrix(ref matrix);
        OffsetBox.SubmitVertex(ref offset);
        if (includeBuildTable)
        {
            RotationBox.SubmitVertex(ref SceneState.buildTableBounds);
        }
    }

    public override void Reset()
    {
        base.Reset();
    }
}

internal static class PlatformChecks
{
    public static bool IsWindows()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    }

    public static bool IsLinux()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }

    public static bool IsMacOS()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
    }
}
