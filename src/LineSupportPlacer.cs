internal sealed class LineSupportPlacer
{
}
