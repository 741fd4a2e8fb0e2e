internal sealed class RealtimeSupportOption
{
}
