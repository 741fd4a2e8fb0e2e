internal sealed class me
{
}
