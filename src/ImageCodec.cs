internal static class ImageCodec
{
}
