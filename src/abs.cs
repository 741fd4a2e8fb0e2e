internal sealed class abs
{
}
