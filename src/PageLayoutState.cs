/// <summary>
/// Mutable layout record for one page: the constructor fills the index, order and owning
/// IntersectionState, the link and offset fields start at -1, visibility starts true, and every
/// other field keeps its default.
/// </summary>
internal sealed class PageLayoutState(int index, int order, IntersectionState state)
{
    public int pageIndex = index;
    public int pageOrder = order;
    public IntersectionState owner = state;
    public bool isVisible = true;
    public int columnIndex;
    public int rowIndex = -1;
    public LongVector pageBounds;
    public bool isSelected;
    public int previousIndex = -1;
    public int nextIndex = -1;
    public int parentIndex = -1;
    public bool isDirty = false;
    public bool isLocked;
    public bool isHidden;
    public LongVector leftBounds;
    public LongVector rightBounds;
    public int startOffset = -1;
    public int endOffset = -1;

    public void ResetLayout()
    {
    }
}
