internal class ImageLayer
{
}
