internal sealed partial class ItemModel
{
}
