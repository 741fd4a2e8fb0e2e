/// <summary>Caller names: ajfl is the marker's text, ajfb its position.</summary>
internal partial class MarkerItem
{
    public string ajfl()
    {
        return GetText();
    }

    public Vector3 ajfb { get => kind; set => kind = value; }
}
