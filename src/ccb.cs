internal sealed class ccb
{
}
