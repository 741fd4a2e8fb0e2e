internal sealed class daq
{
}
