/// <summary>Caller names: ajfj tells whether the marker is being dragged, ajfc is its dragged offset.</summary>
internal partial class MarkerItem
{
    public bool ajfj() => GetIsEnabled();

    public Vector3 ajfc { get => secondaryKind; set => secondaryKind = value; }
}
