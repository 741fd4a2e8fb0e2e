internal static class GCodeText
{
}
