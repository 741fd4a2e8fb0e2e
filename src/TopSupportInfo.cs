/// <summary>
/// Top (contact) support parameters of a support configuration (top_support); the group shows or
/// hides as a whole.
/// </summary>
internal sealed class TopSupportInfo
{
    public bool visible { get; set; }
}
