public class ObjectNode
{
}
