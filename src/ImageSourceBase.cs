/// <summary>
/// Where icons and pictures come from (FileImageLoader reads them from the resource folder):
/// by name with a high-resolution variant, from a file, or as raw bytes.
/// </summary>
internal interface ImageSourceBase
{
    SkiaSharp.SKBitmap LoadWithFallback(string name, bool loadHR);

    SkiaSharp.SKBitmap FromFile(string name);

    byte[] ReadBytes(string name);
}
