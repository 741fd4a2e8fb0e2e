public class HostContext
{
}
