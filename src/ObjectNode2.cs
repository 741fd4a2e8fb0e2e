public class ObjectNode2
{
}
