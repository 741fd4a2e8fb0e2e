internal sealed class PixelSupportAddon
{
}
