/// <summary>Caller names: ajfl is the marker's text, ajfb its position.</summary>
internal partial class MarkerItem
{
    public Vector3 MarkerPosition { get => kind; set => kind = value; }
}
