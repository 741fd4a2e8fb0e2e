/// <summary>Icons by their painter type: ToUART&lt;T&gt;() gives the icon drawn by T (through IconCache).</summary>
internal static class BMPTool
{
    public static SkiaSharp.SKBitmap ToUART<T>() => IconCache.GetIcon(typeof(T), null);
}
