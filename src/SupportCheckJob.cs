internal sealed class SupportCheckJob
{
}
