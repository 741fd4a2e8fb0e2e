internal class ResinPostProcessor
{
}
