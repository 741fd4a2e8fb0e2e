public class LeafNode
{
}
