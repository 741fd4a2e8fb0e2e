public class ResourceContext
{
}
