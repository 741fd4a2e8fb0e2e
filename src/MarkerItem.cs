internal partial class MarkerItem
{
    public uint identifier;

    public Vector3 kind = Vector3.Zero2;

    public Vector3 secondaryKind = Vector3.Zero2;

    private float scale;

    private bool isEnabled;

    private string text;

    /// <summary>
    /// Reserves a fresh id from AppSettings on each call of this constructor. Scale defaults to 0.5
    /// and text to an empty string.
    /// </summary>
    public MarkerItem(Vector3 nodeID, float exp = 0.5f, string name = "")
    {
        kind = nodeID;
        this.identifier = AppSettings.ReserveNextId(1);
        SetScale(exp);
        SetText(name);
    }

    /// <summary>
    /// Leaves identifier 0, both kinds Vector3.Zero2, scale 0, enabled false and text null.
    /// </summary>
    public MarkerItem()
    {
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }
}
