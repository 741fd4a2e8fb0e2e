internal sealed class SingleSupportGenerator
{
}
