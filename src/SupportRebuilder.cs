internal sealed class SupportRebuilder
{
}
