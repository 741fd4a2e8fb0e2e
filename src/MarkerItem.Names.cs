/// <summary>Caller names: GetText is the marker's text, MarkerPosition its position.</summary>
internal partial class MarkerItem
{
    public Vector3 MarkerPosition { get => kind; set => kind = value; }
}
