/*
 * Draws a triangle icon page, compares two byte arrays by content with null handling, and pairs a
 * set of allowed codes with an InverseRay source.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed class TriangleDemoPage : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[]{
            new SKPoint(0.2f, 0.2f),
            new SKPoint(0.8f, 0.5f),
            new SKPoint(0.2f, 0.8f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);
    }
}

/// <summary>
/// 字节数组比较
/// </summary>
internal sealed class ByteArrayUtil
{
    public static System.Boolean BytesEqual(Byte[] a1, Byte[] a2)
    {
        // Two null arrays count as equal, and exactly one null makes the pair unequal.
        if (a1 == null && a2 == null)
        {
            return true;
        }
        if (a1 == null)
        {
            return false;
        }
        if (a2 == null)
        {
            return false;
        }
        // Different lengths end the check early, which also keeps the loop below within both
        // arrays' bounds.
        if (a1.Length != a2.Length)
        {
            return false;
        }
        // Compares element by element and stops at the first mismatch; for example, {1,2} against
        // {1,3} returns false at index 1.
        for (System.Int32 i = 0; i < a1.Length; i++)
        {
            if (a1[i] != a2[i])
            {
                return false;
            }
        }
        return true;
    }
}

internal sealed class CodepointFilter : ObjectBase
{
    private HashSet<uint> _allowedCodes;
    private InverseRay _source;

    /// <summary>
    /// Both references are stored as passed, so later changes the caller makes to the set show
    /// through GetAllowedCodes.
    /// </summary>
    public CodepointFilter(HashSet<uint> HashEnsureCodeSet, InverseRay Ensurecallback)
    {
        this._allowedCodes = HashEnsureCodeSet;
        this._source = Ensurecallback;
    }

    public HashSet<uint> GetAllowedCodes()
    {
        return this._allowedCodes;
    }

    public void SetAllowedCodes(HashSet<uint> value)
    {
        this._allowedCodes = value;
    }

    public InverseRay GetSource()
    {
        return this._source;
    }

    public void SetSource(InverseRay value)
    {
        this._source = value;
    }
}
