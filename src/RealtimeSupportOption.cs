/// <summary>
/// Switch of a support configuration file that adds supports live while the model is edited
/// (mbrealtimeaddsup): a boolean setting as read from JSON.
/// </summary>
internal sealed class RealtimeSupportOption
{
    public string Type { get; set; }

    public bool currentvalue { get; set; }

    public bool defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
