internal sealed partial class ItemModel
{
    /// <summary>The model the item belongs to (Owner).</summary>
    public RenderContext olz => Owner;
}
