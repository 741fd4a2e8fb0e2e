internal sealed class ckw
{
}
