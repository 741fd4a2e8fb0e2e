internal sealed class SupportDensityParameter
{
}
