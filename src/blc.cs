internal sealed class blc
{
}
