/// <summary>
/// Names used by callers for the existing fields.
/// </summary>
public sealed partial class BraceElement
{
    /// <summary>The start size (RenderWidth); Scale is the end size.</summary>
    public float StartSize
    {
        get { return RenderWidth; }
        set { RenderWidth = value; }
    }

    public float Width
    {
        get { return RenderWidth; }
        set { RenderWidth = value; }
    }

    public float StartStyle
    {
        get { return RenderWidth; }
        set { RenderWidth = value; }
    }

    /// <summary>Selected flag (IsSelected).</summary>
    public bool Selected
    {
        get { return IsSelected; }
        set { IsSelected = value; }
    }

    /// <summary>Hover/highlight flag (IsLineStartAdd, set by RegisterHover).</summary>
    public bool IsHovered
    {
        get { return IsLineStartAdd; }
        set { IsLineStartAdd = value; }
    }
}
