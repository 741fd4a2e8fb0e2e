public class JobDescriptor
{
}
