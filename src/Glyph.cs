using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One character of the text tool as a solid: the outline traced from the rendered character
/// (TextOutline does the tracing, scaling, placing and extrusion) with its solid handed out as
/// mesh triangles (Triangle6) for the tools that build meshes from them.
/// </summary>
internal sealed class Glyph
{
    private readonly TextOutline outline;

    public Glyph(string text, string fontFamily, float depth)
    {
        outline = new TextOutline(text, fontFamily, depth);
    }

    private Glyph(TextOutline outline)
    {
        this.outline = outline;
    }

    /// <summary>Traces the character's outline from a rendering of it.</summary>
    public void Build()
    {
        outline.BuildFromText();
    }

    /// <summary>Centre of the outline's bounds.</summary>
    public Vector22 GetOrigin()
    {
        return outline.GetCenter();
    }

    /// <summary>Moves the outline (and any solid built so far) in the plane.</summary>
    public void Offset(Vector22 offset)
    {
        outline.Translate(offset);
    }

    /// <summary>
    /// Extrudes the outline into a solid whose bottom lies at z = offset and whose top lies one
    /// depth above it.
    /// </summary>
    public void ShiftVertical(float offset)
    {
        outline.Offset(offset);
    }

    /// <summary>True when tracing found a usable outline.</summary>
    public bool HasContent()
    {
        return outline.IsValid();
    }

    public Vector22 GetTopRight()
    {
        return outline.GetMaxPoint();
    }

    public Vector22 GetBottomLeft()
    {
        return outline.GetMinPoint();
    }

    public Vector22 GetSize()
    {
        return outline.GetSize();
    }

    /// <summary>Scales the outline and its solid per axis (a negative X mirrors the glyph).</summary>
    public void UpdateTransformationValues(float scaleX, float scaleY, float scaleZ)
    {
        outline.Scale(scaleX, scaleY, scaleZ);
    }

    /// <summary>The solid's triangles as mesh triangles, in the outline's node order.</summary>
    public List<Triangle6> GetTriangles()
    {
        List<Triangle6> result = new List<Triangle6>();
        foreach (Triangle node in outline.GetNodes())
        {
            result.Add(new Triangle6(node.First, node.Second, node.Third, node.GetColor(), node.GetUniqueId(), node.GetIndex()));
        }
        return result;
    }

    /// <summary>
    /// Places copies of the glyphs along the path (TextOutline.Distribute): each copy is turned
    /// to its segment's direction and moved to its point.
    /// </summary>
    public static List<Glyph> DistributeAlongPath(List<Vector22> path, List<Glyph> glyphs)
    {
        return TextOutline.Distribute(path, glyphs.Select(glyph => glyph.outline).ToList())
            .Select(placed => new Glyph(placed))
            .ToList();
    }
}
