/// <summary>Caller names: ajfj tells whether the marker is being dragged, ajfc is its dragged offset.</summary>
internal partial class MarkerItem
{
    public Vector3 DragOffset { get => secondaryKind; set => secondaryKind = value; }
}
