internal sealed class bbh
{
}
