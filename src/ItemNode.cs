public class ItemNode
{
}
