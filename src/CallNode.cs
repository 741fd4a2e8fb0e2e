public class CallNode
{
}
