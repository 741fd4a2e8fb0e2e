/// <summary>
/// General support generation parameters of a support configuration (support_general_para); the
/// group shows or hides as a whole.
/// </summary>
internal sealed class SupportGenSet
{
    public bool visible { get; set; }
}
