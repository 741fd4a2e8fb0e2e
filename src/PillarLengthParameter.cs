internal sealed class PillarLengthParameter
{
}
