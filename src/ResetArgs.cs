internal sealed class ResetArgs
{
}
