/// <summary>Caller names: GetIsEnabled tells whether the marker is being dragged, DragOffset is its dragged offset.</summary>
internal partial class MarkerItem
{
    public Vector3 DragOffset { get => secondaryKind; set => secondaryKind = value; }
}
